/*
 * Converts an object to Actipro's IMergableToken lexing interface with as, so tokens that do not
 * implement it give null.
 */
namespace IxdaRex
{
    internal sealed class ServerListDeviceStream
    {
        internal static ActiproSoftware.Text.Lexing.IMergableToken ReduceMethod(object keywordsList)
        {
            return keywordsList as ActiproSoftware.Text.Lexing.IMergableToken;
        }
    }
}
