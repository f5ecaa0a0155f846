/*
 * Event data for one received message: its decoded text, its kind (Text or Binary) and the session
 * it arrived on.
 */
using System;

namespace CalabashIPCServer;

public class MessageReceivedEventArgs : EventArgs
{
  public string Message;
  public MessageReceivedEventArgs.MessageKind Kind;
  public ClientSession Session;

  public MessageReceivedEventArgs(string message, MessageReceivedEventArgs.MessageKind kind, ClientSession session)
  {
    this.Session = session;
    this.Message = message;
    this.Kind = kind;
  }

  public enum MessageKind
  {
    Text = 1,
    Binary = 2,
  }
}
