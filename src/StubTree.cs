namespace IxdaRex {
    /// <summary>
    /// Language service that the script editor registers on both of its languages next to its
    /// quick-info provider; the editor asks nothing of it beyond the registration.
    /// </summary>
    public class StubTree {
    }
}
