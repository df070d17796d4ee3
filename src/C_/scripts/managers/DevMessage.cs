using System;

/// <summary>
/// A message for the developers, queued by GuiManager and shown on screen in debug builds.
/// Two messages of the same text are the same message, so GuiManager queues it once.
/// </summary>
public class DevMessage
{
    public string Message { get; private set; }

    public DevMessage(string message, bool showTrace)
    {
        Message = showTrace ? message + "\n\n" + Environment.StackTrace : message;
    }

    public DevMessage(Exception e)
    {
        Message = e.ToString();
    }

    public DevMessage(Exception e, string message)
    {
        Message = message + "\n\n" + e;
    }

    public override bool Equals(object obj)
    {
        DevMessage other = obj as DevMessage;
        return other != null && other.Message == Message;
    }

    public override int GetHashCode()
    {
        return Message.GetHashCode();
    }
}
