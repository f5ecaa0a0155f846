/*
 * Carries a session and its read buffer through each asynchronous read.
 */
namespace CalabashIPCServer;

public class ReceiveState
{
  public ClientSession Session;
  public byte[] Buffer;

  public ReceiveState(ClientSession session, byte[] buffer)
  {
    this.Session = session;
    this.Buffer = buffer;
  }
}
