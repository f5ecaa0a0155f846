/*
 * Event data handing a newly accepted connection to subscribers.
 */
using System;

namespace CalabashIPCServer;

public class ClientJoinedEventArgs : EventArgs
{
  public ClientConnection Connection;

  public ClientJoinedEventArgs(ClientConnection connection) => this.Connection = connection;
}
