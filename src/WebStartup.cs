/*
 * Configures the ASP.NET Core pipeline for the host that WebServerHost builds. ConfigureServices
 * sets up MVC core with JSON and views. Instead of scanning assemblies, it takes its controllers
 * from a nested feature provider that lists three fixed types. Configure then chains, in this
 * order, a plain-text error handler, basic authentication driven by the shared settings provider,
 * default and static files, and one api route.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.DependencyInjection;
using Seldevel.Settings.Server;
using Microsoft.Extensions.Logging;
using System.Net.NetworkInformation;

using Microsoft.Extensions.Configuration;

namespace IxdaRex {
    class WebStartup : IStartup {

        IHostingEnvironment environment;
        IConfigurationRoot configuration;

        public WebStartup(IHostingEnvironment environment)
        {
            this.environment = environment;

            // Only a base path is set and no source is added, so the built configuration holds no
            // keys.
            var builder = new ConfigurationBuilder()
                .SetBasePath(environment.ContentRootPath);

            // Set up configuration sources.
            configuration = builder.Build();
        }

        /// <summary>
        /// The returned provider is built from a collection that already holds the singletons
        /// WebServerHost registered, so controllers can receive them by injection.
        /// </summary>
        public IServiceProvider ConfigureServices(IServiceCollection services) {

            services.AddRouting();
            // AddControllersAsServices puts the listed controllers into the container, so they are
            // created by the same provider with constructor injection.
            services.AddMvcCore()
                .AddFormatterMappings()
                .AddViews()
                .AddJsonFormatters()
                .ConfigureApplicationPartManager(m => {
                    // No assembly is scanned (the program's types include WPF ones, which Mono
                    // cannot load): the provider below names the controllers.
                    m.ApplicationParts.Clear();
                    m.FeatureProviders.Add(new ControllerFeatureProvider());
                })
                .AddControllersAsServices();


            return services.BuildServiceProvider();
        }

        public void Configure(IApplicationBuilder app) {
            app.ApplicationServices.GetRequiredService<ILoggerFactory>();

            
            // Registered first so that it wraps every later step: any unhandled exception becomes
            // a 500 whose body is the exception message.
            app.UseExceptionHandler(new ExceptionHandlerOptions() {
                ExceptionHandler = async context => {
                    try {
                        context.Response.StatusCode = 500;
                        context.Response.ContentType = "text/plain";
                        var exceptionHandlerFeature = context.Features.Get<IExceptionHandlerFeature>();
                        if (exceptionHandlerFeature != null) {
                            // The empty catch drops failures while writing the error, for example
                            // when the response has already started.
                            await context.Response.WriteAsync($"{exceptionHandlerFeature.Error.Message}").ConfigureAwait(false);
                        }
                    }
                    catch { }
                }
            });

            
            // The provider is resolved once, but the lambda reads Settings on every request, so an
            // update takes effect without a restart.
            var settingsProvider = app.ApplicationServices.GetRequiredService<WebServerSettingsProvider>();

            // Placed before files and MVC, so when authentication is on, those steps are reached
            // only with valid credentials.
            app.UseBasicAuthentication(() => {
                WebServerSettings settings = settingsProvider.Settings;
                return (settings.Authenticate, settings.Username, settings.Password);
            });
            // This rewrites a directory request such as / to its default file, so it must come
            // before UseStaticFiles, which then serves that file.
            app.UseDefaultFiles();
            app.UseStaticFiles();


            // For example, api/Foo/Bar/42 selects controller Foo, action Bar and data 42, while a
            // bare api goes to the Api controller's Index action.
            app.UseMvc(router => {
                router.MapRoute(
                    name: "api",
                    template: "api/{controller=Api}/{action=Index}/{data?}");
            });

        }


        /// <summary>
        /// The given parts are ignored, and exactly three controller types are added to the
        /// feature.
        /// </summary>
        class ControllerFeatureProvider : IApplicationFeatureProvider<ControllerFeature> {
            public void PopulateFeature(IEnumerable<ApplicationPart> parts, ControllerFeature feature) {

                AddController<FunctionStack>();
                AddController<PcitureDictionary>();
                AddController<TemplateLoader>();

                // The constraint limits the list to types derived from Controller.
                void AddController<TController>() where TController : Controller {
                    var type = typeof(TController);
                    var typeInfo = type.GetTypeInfo();
                    feature.Controllers.Add(typeInfo);
                }
            }

        }
    }
}
