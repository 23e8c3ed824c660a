/// <summary>
/// Called once a request has ended, with whether it succeeded.
/// </summary>
public delegate void HttpCallback(bool success);

/// <summary>
/// Base of the network senders; NetHttpBase declares their members.
/// </summary>
public class NetBase
{
}
