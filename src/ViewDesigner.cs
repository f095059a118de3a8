using System.Threading.Tasks;

namespace IxdaRex
{
    public static class ViewDesigner
    {
        /// <summary>
        /// The process start and the wait both run on pool threads so the caller's thread stays
        /// free while the batch file executes.
        /// </summary>
        public static async Task<DatabaseAttribute> ReduceMethod(string pathToCmd, string parameters)
        {
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.EnableRaisingEvents = true;

                process.StartInfo.FileName = pathToCmd;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.Arguments = parameters;

                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;

                DatabaseAttribute result = new DatabaseAttribute();

                // First, check if the process has started properly
                result.RanSuccessfully = await Task.Run(() => process.Start());
                // If Start returns false, the result keeps ExitCode 0, so callers must check
                // RanSuccessfully, not just ExitCode.
                if (result.RanSuccessfully == false)
                {
                    return result;
                }

                // Now wait for the process to exit
                await Task.Run(() => process.WaitForExit());
                // ExitCode is only copied when non-zero; otherwise it keeps the default of 0.
                if (process.ExitCode != 0)
                {
                    result.ExitCode = process.ExitCode;
                }
                return result;
            }
        }

        /// <summary>
        /// Blocks on the async version through Task.Result, so any exception reaches the caller
        /// wrapped in an AggregateException.
        /// </summary>
        public static DatabaseAttribute UncheckGroup(string pathToCmd, string parameters)
        {
            var task = Task.Run(async () => await ReduceMethod(pathToCmd, parameters));

            return task.Result;
        }
    }
}
