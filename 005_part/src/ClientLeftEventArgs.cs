/*
 * Event data handing a departed client's connection to subscribers.
 */
using System;

namespace CalabashIPCServer;

public class ClientLeftEventArgs : EventArgs
{
  public ClientConnection Connection;

  public ClientLeftEventArgs(ClientConnection connection) => this.Connection = connection;
}
