/// <summary>
/// Signature for handlers told of a date change, given sender and DateEventArgs.
/// </summary>
public delegate void DateChangedHandler(object sender, DateEventArgs e);
