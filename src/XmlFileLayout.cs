/*
 * Adds HTTP Basic authentication as inline middleware. The settings function is called on every
 * request, and when its first item is false the request passes straight through. Otherwise the
 * header's base64 credentials are decoded as Latin-1 and split at the first colon, and they must
 * match the second and third items. Any other case ends the request with a 401 and a challenge
 * header.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace IxdaRex {
    static class BasicAuthenticationExtensions {
        
        public static void UseBasicAuthentication(this IApplicationBuilder app, Func<(bool, string, string)> getSettings) {
            var mw = new BasicAuthenticationMiddleware(getSettings);
            // One middleware instance serves every request through this delegate overload of Use.
            app.Use(new Func<HttpContext, Func<Task>, Task>(mw.Invoke));
        }
    }

    class BasicAuthenticationMiddleware {
        readonly Func<(bool, string, string)> getSettings;
        public BasicAuthenticationMiddleware(Func<(bool, string, string)> getSettings) {
            this.getSettings = getSettings;
        }

        static readonly Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
        public Task Invoke(HttpContext context, Func<Task> next) {
            
            (bool, string, string) cfg = getSettings();
            if (!cfg.Item1) {
                return next();
            }

            var auth = CommandEventArgs.ReduceMethod(context.Request.Headers["Authorization"]);
            if (auth != null && auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) {
                    
                string enc = auth.Substring("Basic ".Length).Trim();

                // Invalid base64 makes FromBase64String throw, which the earlier exception handler
                // turns into a 500 rather than a 401.
                string usernamePassword = latin1.GetString(Convert.FromBase64String(enc));
                // For example, admin:pa:ss gives user admin and password pa:ss, and a value with
                // no colon falls through to the 401.
                int index = usernamePassword.IndexOf(':');
                if (index >= 0) {
                    string user = usernamePassword.Substring(0, index);
                    string password = usernamePassword.Substring(index + 1);

                    if (AspectTable.ReduceMethod(user, cfg.Item2) && AspectTable.ReduceMethod(password, cfg.Item3)) {
                        return next();
                    }
                }

                context.Response.StatusCode = 401;
                context.Response.Headers["WWW-Authenticate"] = PathConverter.ReduceMethod(@"Basic realm=""Secure Area""");
            } else {
                context.Response.StatusCode = 401;
                context.Response.Headers["WWW-Authenticate"] = PathConverter.ReduceMethod(@"Basic realm=""Secure Area""");
            }
            // A completed task returned without calling next ends the pipeline with the 401
            // response.
            return Task.FromResult<bool>(false);
        }
    }
}
