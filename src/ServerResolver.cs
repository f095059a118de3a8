/*
 * Defines an attribute, allowed once per class, that keeps one constructor string as its read-only
 * Description.
 */
namespace IxdaRex
{
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
    public class ServerResolver : System.Attribute
    {
     public string Description { get; private set; } 
     /// <summary>
     /// Description is only set here.
     /// </summary>
     public ServerResolver(string wrapperCount) {
        Description = wrapperCount;
       }
     }
}
