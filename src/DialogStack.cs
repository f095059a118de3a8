/*
 * Gathers diagnostic text from a ping server, a license service and a list of file locations. Each
 * read runs as a delegate passed to ResourceSettings.ReduceMethod together with a TimeSpan and the
 * caller's cancellation token. Every public method catches OperationCanceledException and any
 * other exception and returns a message string instead of letting them escape. The one exception
 * is LoadPackage, which throws through ThrowIfCancellationRequested once the token itself is
 * cancelled. LoadPackage runs DescribeFiles for each ContextSite and joins the non-null results
 * into one string.
 */
namespace IxdaRex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Seldevel.Controller;
    using Seldevel.Licensing;

    public static class DialogStack
    {
        /// <summary>
        /// Joins the ping server's database integrity values into one string and passes it with
        /// another string to PackageConverter.ReduceMethod. This read gets a 5 second TimeSpan,
        /// twice the 2.5 seconds given to the other reads.
        /// </summary>
        public static async Task<string> ReduceMethod(
            IPingServer pingServer,
            CancellationToken cancellationToken)
        {
            try
            {
                return await ResourceSettings.ReduceMethod(
                    () =>
                    {
                        var integrity = pingServer.GetDatabaseIntegrity();

                        return PackageConverter.ReduceMethod(
                            ImageStream.ReduceMethod(156833),
                            string.Join(ImageStream.ReduceMethod(8771), integrity));
                    },
                    TimeSpan.FromSeconds(5),
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return ImageStream.ReduceMethod(156862);
            }
            catch (Exception e)
            {
                return PackageConverter.ReduceMethod(
                    ImageStream.ReduceMethod(156979),
                    e.Message);
            }
        }

        /// <summary>
        /// Returns the license service's debug lines. On either failure path the caller still gets
        /// a one-element array holding a message, so these catch paths never return null or an
        /// empty array.
        /// </summary>
        public static async Task<string[]> UncheckGroup(
            ILicenseService licenseService,
            CancellationToken cancellationToken)
        {
            try
            {
                return await ResourceSettings.ReduceMethod(
                    () => licenseService.GetDebugInfo(true, true),
                    TimeSpan.FromSeconds(2.5),
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
                var result = new string[1];
                result[0] = ImageStream.ReduceMethod(157080);
                return result;
            }
            catch (Exception e)
            {
                var result = new string[1];
                result[0] = PackageConverter.ReduceMethod(
                    ImageStream.ReduceMethod(157187),
                    e.Message);
                return result;
            }
        }

        /// <summary>
        /// Reads both collector counts inside the same delegate and formats them as one string,
        /// passing collectors first and running second to string.Format.
        /// </summary>
        public static async Task<string> UpdateMemory(
            IPingServer pingServer,
            CancellationToken cancellationToken)
        {
            try
            {
                return await ResourceSettings.ReduceMethod(
                    () =>
                    {
                        int collectors = pingServer.CollectorCount();
                        int running = pingServer.RunningCollectorCount();

                        return string.Format(
                            ImageStream.ReduceMethod(157276),
                            collectors,
                            running);
                    },
                    TimeSpan.FromSeconds(2.5),
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return ImageStream.ReduceMethod(157359);
            }
            catch (Exception e)
            {
                return PackageConverter.ReduceMethod(
                    ImageStream.ReduceMethod(157468),
                    e.Message);
            }
        }

        public static async Task<string> LoadPackage(
            IEnumerable<ContextSite> sites, CancellationToken cancellationToken)
        {
            var lines = new List<string>();

            // The empty string is the first suffix, so DescribeFiles checks it before the two
            // other suffixes.
            var suffixes = new[]
            {
                "",
                ImageStream.ReduceMethod(157576),
                ImageStream.ReduceMethod(157585),
            };

            foreach (var site in sites)
            {
                // The lambda captures this local, and both catch blocks use it to name the site in
                // their lines.
                var current = site;

                try
                {
                    var description = await ResourceSettings.ReduceMethod(
                        () => DescribeFiles(current, suffixes),
                        TimeSpan.FromSeconds(2.5),
                        cancellationToken);

                    // DescribeFiles returns null when none of the site's files exists, so such
                    // sites add no line.
                    if (description != null)
                    {
                        lines.Add(description);
                    }
                }
                catch (OperationCanceledException)
                {
                    lines.Add(string.Format(
                        ImageStream.ReduceMethod(157594),
                        current.Description));
                }
                catch (Exception e)
                {
                    lines.Add(PackageConverter.ReduceMethod(
                        string.Format(
                            ImageStream.ReduceMethod(157719),
                            current.Description),
                        e.Message));
                }

                // An OperationCanceledException caught above only becomes a line. If the token
                // itself is cancelled, this throws, and the method ends with an exception instead
                // of returning the lines gathered so far.
                cancellationToken.ThrowIfCancellationRequested();
            }

            return string.Join(ImageStream.ReduceMethod(3370), lines);
        }

        /// <summary>
        /// Builds one line for a site from the lengths of its existing files. Each length is
        /// formatted by BookmarkEventArgs.ReduceMethod and paired with its suffix, then the pairs
        /// are joined and combined with a header built from the site's description. Returns null if
        /// no file exists.
        /// </summary>
        static string DescribeFiles(ContextSite site, string[] suffixes)
        {
            string basePath = site.Path;
            string header = string.Format(ImageStream.ReduceMethod(157561), site.Description);
            bool found = false;
            var sizes = new List<string>();

            foreach (var suffix in suffixes)
            {
                // An error for one suffix is swallowed, so the remaining suffixes are still
                // checked.
                try
                {
                    string fileName = PackageConverter.ReduceMethod(basePath, suffix);

                    if (File.Exists(fileName))
                    {
                        sizes.Add(PackageConverter.ReduceMethod(
                            BookmarkEventArgs.ReduceMethod(new FileInfo(fileName).Length, 1, ""),
                            suffix));
                        found = true;
                    }
                }
                catch
                {
                }
            }

            if (!found)
            {
                return null;
            }

            return PackageConverter.ReduceMethod(
                header,
                string.Join(ImageStream.ReduceMethod(11090), sizes));
        }

        /// <summary>
        /// Holds a site's path and the description used in its header and error lines. Both start
        /// null.
        /// </summary>
        public class ContextSite
        {
            string path, description;

            public ContextSite()
            {
            }

            public string Path
            {
                get { return path; }
                set { path = value; }
            }

            public string Description
            {
                get { return description; }
                set { description = value; }
            }
        }
    }
}
