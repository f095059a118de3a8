namespace IxdaRex;

public class ConditionContext
{
    /// <summary>
    /// Gets or sets the reason for the connection result.
    /// </summary>
    public MagHubShared.StreamConnectionResult Reason { get; set; }

    /// <summary>
    /// Gets or sets the message associated with the connection result.
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// Deserializes a connection-result report; if Json.NET throws, a shared default instance is
    /// returned rather than propagating the error.
    /// </summary>
    public static ConditionContext CreateBlame(string rawData)
    {
        try
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ConditionContext>(rawData);
        }
        catch
        {
            return PageOptions.keywordsList;
        }
    }
}
