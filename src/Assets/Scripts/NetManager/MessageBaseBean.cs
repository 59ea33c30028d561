/// <summary>
/// Message envelope with a numeric code, body text, a server-origin flag and a timestamp.
/// </summary>
public class MessageBaseBean
{
    public int code;
    public string body;
    public bool fromserver;
    public long timestamp;
}
