/*
 * Server-side state for one connection: starts unverified, with an empty label, slot -1 and an
 * activity stamp taken at creation in seconds.
 */
using GalriVia;

namespace CalabashIPCServer;

public class ClientSession
{
  public string Label;
  public bool IsVerified;
  public int Slot;
  public ClientConnection Connection;
  public long LastActiveStamp;

  public ClientSession(ClientConnection connection)
  {
    this.Connection = connection;
    this.Label = "";
    this.IsVerified = false;
    this.Slot = -1;
    this.LastActiveStamp = DateTimeBLL.CurrentSecondStamp();
  }

  public void Close()
  {
    if (this.Connection == null)
      return;
    this.Connection.CloseAll();
  }
}
