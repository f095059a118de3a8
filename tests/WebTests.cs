using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace IxdaRex.Tests
{
    public class WebTests
    {
        static int Request(string authorization)
        {
            var middleware = new BasicAuthenticationMiddleware(() => (true, "admin", "pa:ss"));
            var context = new DefaultHttpContext();
            if (authorization != null)
                context.Request.Headers["Authorization"] = authorization;
            bool passed = false;
            middleware.Invoke(context, () => { passed = true; return Task.CompletedTask; }).Wait();
            return passed ? 200 : context.Response.StatusCode;
        }

        static string Basic(string credentials) => "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(credentials));

        [Fact]
        public void BasicAuthenticationLetsOnlyTheRightCredentialsThrough()
        {
            Assert.Equal(401, Request(null));
            Assert.Equal(200, Request(Basic("admin:pa:ss")));
            Assert.Equal(401, Request(Basic("admin:pa")));
            Assert.Equal(401, Request("Bearer x"));
        }
    }
}
