/*
 * Flattens an exception, its InnerException chain and the children of multi-child aggregates into
 * one sequence. It then turns that sequence into string data: public properties and selected Data
 * entries for each exception, and text descriptions of stack frames. UncheckGroup is the single
 * traversal behind UpdateMemory, LoadPackage and ClearOutline. For frames, IncreaseActivity
 * formats one frame through FormatValues, DescribeFrames applies it across a trace and HidePage
 * gathers the traces. TestDirectory caches HidePage's result in the exception's Data under a key
 * that ClearOutline also tests entry keys against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using System.Reflection;

namespace IxdaRex
{
    public static class ProcessResolver
    {
        const string STACK_WITH_FRAME_INFO = "STACK_WITH_FRAME_INFO";

        /// <summary>
        /// Wrapper exception types that are skipped when looking for the relevant exception
        /// </summary>
        static readonly Type[] wrapperTypes;
        /// <summary>
        /// Types that LoadPackage accepts in addition to primitives; set once by the static
        /// constructor.
        /// </summary>
        static Type[] valueTypes;

        /// <summary>
        /// Runs before any member is first used, so both arrays are filled before UpdateMemory or
        /// LoadPackage read them.
        /// </summary>
        static ProcessResolver()
        {
            wrapperTypes = new[]
                {
                    Type.GetTypeFromHandle(XmlFileManager.ReduceMethod()),
                    Type.GetTypeFromHandle(TextFileTree.ReduceMethod())
                };
            valueTypes = new[]
                {
                    Type.GetTypeFromHandle(ConfigInfo.ReduceMethod()),
                    Type.GetTypeFromHandle(PageToken.ReduceMethod()),
                    Type.GetTypeFromHandle(SelectionDesigner.ReduceMethod()),
                    Type.GetTypeFromHandle(AssemblyQueue.ReduceMethod()),
                    Type.GetTypeFromHandle(VectorToken.ReduceMethod()),
                    Type.GetTypeFromHandle(ResourceLayout.ReduceMethod()),
                    Type.GetTypeFromHandle(BitmapAttribute.ReduceMethod()),
                };
        }

        /// <summary>
        /// Returns true as soon as either of the first two helpers gives a non-null result;
        /// otherwise it defers to the third helper's result and its generic check, and a null
        /// result counts as false.
        /// </summary>
        public static bool ReduceMethod(Exception exception)
        {
            if (TemplateSite.ReduceMethod(exception) == null && DockingPaneDictionary.ReduceMethod(exception) == null)
                return BuilderDesigner.ReduceMethod(exception)?.ReduceMethod<Remoting.ServiceNotFoundException>() ?? false;
            return true;
        }

        /// <summary>
        /// Enumerates an exception and its descendants via flattening
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static IEnumerable<Exception> UncheckGroup(this Exception exception)
        {
            // Walks the chain lazily, and a null input yields nothing. Example: A whose inner
            // exception is B, where B maps to an aggregate holding C and D, yields A, B, then the
            // flattening of C and then of D, and never follows B's own InnerException.
            var e = exception;
            while (e != null)
            {
                var current = e;
                if (EditorEventArgs.ReduceMethod(current) is AggregateException ae)
                {
                    // Only aggregates with two or more children branch; with zero or one child the
                    // exception is treated as an ordinary link and its InnerException is followed.
                    if (ae.InnerExceptions.Count > 1)
                    {
                        yield return current;
                        foreach (var child in ae.InnerExceptions.SelectMany(UncheckGroup))
                            yield return child;
                        yield break;
                    }
                }

                e = e.InnerException;
                yield return current;
            }
        }

        /// <summary>
        /// Returns the first exception of the flattened chain that is not one of the wrapper types.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static Exception UpdateMemory(this Exception exception) =>
            exception.UncheckGroup().FirstOrDefault(e => !wrapperTypes.Any(t => ActivatorSettings.ReduceMethod(t, e.GetType()))) ?? exception;

        /// <summary>
        /// Reflect the exception into a collection of flat string properties
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> LoadPackage(this Exception exception)
        {
            // Public instance properties of the type from this handle; an exception property whose
            // name matches any of these under the helper comparison is left out.
            var baseProperties = Type.GetTypeFromHandle(ComponentToken.ReduceMethod()).GetTypeInfo().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            // Produces one dictionary per exception in UncheckGroup order, so indexes line up with
            // ClearOutline's list for the same exception.
            return exception.UncheckGroup().Select(e =>
            {
                // Keeps readable properties whose type is primitive or listed in valueTypes;
                // string and decimal are not primitive, so they pass only if listed.
                var pis = e.GetType().GetTypeInfo().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Where(p => p.CanRead)
                    .Where(p => !baseProperties.Any(b => AspectTable.ReduceMethod(b.Name, p.Name)))
                    .Where(p => p.PropertyType.GetTypeInfo().IsPrimitive || valueTypes.Contains(p.PropertyType));
                var dict = new Dictionary<string, string>();

                foreach (var pi in pis)
                {
                    // A getter that throws, or one that returns null, just leaves that property
                    // out.
                    try
                    {
                        var value = pi.GetValue(e);
                        if (value != null)
                            dict[pi.Name] = value.ToString();
                    }
                    catch (Exception)
                    {
                    }
                }
                return dict;
            }).ToList();
        }

        /// <summary>
        /// Reflect a flattening of exceptions as they have InnerExceptions down to a list of collections of their data entries
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> ClearOutline(this Exception exception) => exception.UncheckGroup().Select(e =>
        {
            var ret = new Dictionary<string, string>();
            foreach (object entryKey in e.Data.Keys)
            {
                try
                {
                    var skey = entryKey.ToString();
                    // The key's text is tested against the same value that TestDirectory uses as
                    // its cache key.
                    if (ContextTree.ReduceMethod(skey, ImageStream.ReduceMethod(55527)))
                    {
                        // The key's runtime type is then tested; entries that fail either test or
                        // hold null are omitted, and any exception skips only that entry.
                        if (IconStack.ReduceMethod(entryKey.GetType(), Type.GetTypeFromHandle(Resource.ReduceMethod())))
                        {
                            object value = e.Data[entryKey];
                            if (value != null)
                            {
                                ret[skey] = value.ToString();
                            }
                        }
                    }
                }
                catch { }
            }
            return ret;
        }).ToList();

        /// <summary>
        /// Gets the descriptions of the frames in a stack trace.
        /// </summary>
        /// <param name="trace"></param>
        /// <returns></returns>
        static string[] DescribeFrames(this StackTrace trace)
        {
            List<string> methods = new List<string>();

            try
            {
                // GetFrames can return null; a failure partway keeps the descriptions already
                // added.
                StackFrame[] frames = trace.GetFrames();
                if (frames != null)
                    foreach (StackFrame frame in frames)
                        methods.Add(frame.IncreaseActivity());
            }
            catch { }

            // An empty result becomes one fixed placeholder entry, so callers never get an empty
            // array.
            if (!methods.Any())
            {
                return new[] { ImageStream.ReduceMethod(55376) };
            }

            return methods.ToArray();
        }

        /// <summary>
        /// Stringifies a called's full name, with filename if available
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public static string IncreaseActivity(this StackFrame frame)
        {
            try
            {
                MethodBase method = frame.GetMethod();
                // Thirteen fields in fixed order, from method signature through module, types,
                // name, generic and parameter types, file, line and offsets to metadata token.
                // Each field is a lambda, so one failing lookup gives a placeholder and the rest
                // of the frame survives.
                var parts = FormatValues(
                    () => method?.ToString(),
                    () => method?.Module.FullyQualifiedName,
                    () => method?.ReflectedType?.FullName,
                    () => method?.DeclaringType?.FullName,
                    () => OptionsContextDeviceStream.ReduceMethod(method) is MethodInfo info ? info.ReturnType?.FullName : Type.GetTypeFromHandle(DiskTypeDeviceStream.ReduceMethod()).FullName,
                    () => method?.Name,
                    () => String.Join(ImageStream.ReduceMethod(3280), method?.GetGenericArguments()?.Select(t => t.FullName) ?? new string[0]),
                    () => String.Join(ImageStream.ReduceMethod(3280), method?.GetParameters()?.Select(p => p.ParameterType.FullName) ?? new string[0]),
                    () => frame.GetFileName(),
                    () => frame.GetFileLineNumber().ToString(CultureInfo.InvariantCulture),
                    () => frame.GetILOffset().ToString(CultureInfo.InvariantCulture),
                    () => frame.GetNativeOffset().ToString(CultureInfo.InvariantCulture),
                    () => method?.MetadataToken.ToString(CultureInfo.InvariantCulture));

                return String.Join(ImageStream.ReduceMethod(8771), parts);
            }
            catch (Exception ex)
            {
                // Reached only when something outside the per-field getters throws, such as
                // GetMethod, and returns a formatted message in place of the fields.
                return String.Format(ImageStream.ReduceMethod(55399), ex.Message);
            }
        }

        /// <summary>
        /// Evaluates each value getter, tolerating failures and empty results
        /// </summary>
        /// <param name="getters"></param>
        /// <returns></returns>
        private static IEnumerable<string> FormatValues(params Func<string>[] getters)
        {
            // Lazy: each getter runs only when String.Join reaches it, and each getter yields
            // exactly one string.
            foreach (var proc in getters)
            {
                string result = ConditionStream.keywordsList;
                try
                {
                    // Pipe characters become spaces, and a null result falls back to the default.
                    result = proc()?.Replace('|', ' ') ?? ConditionStream.keywordsList;
                }
                catch { }
                // Blank or whitespace-only results are replaced by a fixed placeholder.
                yield return string.IsNullOrWhiteSpace(result) ? ImageStream.ReduceMethod(156826) : result;
            }
        }

        public static string[] HidePage(StackTrace st)
        {
            StackTrace[] all = TemplateEventArgs.keywordsList;
            try
            {
                // Reads a non-public instance field by name from the trace through reflection and
                // converts it to traces; any failure leaves the starting value.
                var _field = Type.GetTypeFromHandle(StreamType.ReduceMethod()).GetField(ImageStream.ReduceMethod(55496), BindingFlags.Instance | BindingFlags.NonPublic);
                object _value = _field?.GetValue(st);
                all = DomainSite.ReduceMethod(_value);
            }
            catch { }

            // With no usable traces, the given trace is described on its own.
            if (all == null || all.Length == 0)
                all = new[] { st };

            return all.SelectMany(DescribeFrames).ToArray();
        }

        /// <summary>
        /// Describes the stack frames of an exception once and caches them in its data
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static string[] TestDirectory(this Exception exception)
        {
            // A cached entry is converted and returned, so each exception's frames are described
            // only once.
            if (exception.Data.Contains(ImageStream.ReduceMethod(55527))) 
                return TextFileManager.ReduceMethod(exception.Data[(object)ImageStream.ReduceMethod(55527)]);
            
            // Passing true captures file names and line numbers where symbols allow.
            var ret = HidePage(new StackTrace(exception, true));
            // Stores the array in the exception's own Data, where ClearOutline later meets this
            // key.
            exception.Data[(object)ImageStream.ReduceMethod(55527)] = (object)ret;
            return ret;
        }
    }
}
