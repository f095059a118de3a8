/*
 * Builds and shows an error report for a legacy settings migration. ReduceMethod packs the
 * settings, options and result into a SubmissionData object, serializes it to JSON and appends the
 * text of up to three settings files when they exist. It joins the collected text into one
 * attachment and wraps the migration's exceptions in an ExceptionBundle. It then generates the
 * handler's file and opens a modal report dialog carrying that bundle and the attachment.
 */
using Newtonsoft.Json;
using IxdaRex.WPF.LegacyMigrations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    public static class ClientDictionary
    {
        public static void ReduceMethod(Window owner, IEnumerable<QueueAttribute> legacySettings,
            IEnumerable<MigrationOption> migrationOptions, MigrationResult migrationResult)
        {
            var submission = new SubmissionData();
            submission.MigrationResult = migrationResult;
            submission.MigrationOptions = migrationOptions;
            submission.LegacySettings = legacySettings;

            var lines = new List<string>();
            // The list holds pairs of a header string from ImageStream.ReduceMethod followed by
            // its content, and the JSON pair always comes first.
            var json = JsonConvert.SerializeObject(submission, Formatting.Indented);
            lines.AddRange(new[]
            {
                ImageStream.ReduceMethod(115981), json
            });

            // Each file block has its own empty catch, so a missing folder or an unreadable file
            // drops only that pair and the report is still shown.
            try
            {
                var path = Path.Combine(ImageSite.UpdateMemory,
                    ImageStream.ReduceMethod(112484));
                if (File.Exists(path))
                {
                    var contents = File.ReadAllText(path);
                    lines.AddRange(new[]
                    {
                        ImageStream.ReduceMethod(116020), contents
                    });
                }
            }
            catch
            {
            }

            try
            {
                // This block uses the same file name as the previous one but under the roaming
                // application data folder, so both copies can appear in the report.
                var path = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    ImageStream.ReduceMethod(90446), ImageStream.ReduceMethod(112484));
                if (File.Exists(path))
                {
                    var contents = File.ReadAllText(path);
                    lines.AddRange(new[]
                    {
                        ImageStream.ReduceMethod(116065), contents
                    });
                }
            }
            catch
            {
            }

            try
            {
                // This block's looked-up name is used both as the file name and as its header
                // line.
                var path = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    ImageStream.ReduceMethod(90446), ImageStream.ReduceMethod(112515));
                if (File.Exists(path))
                {
                    var contents = File.ReadAllText(path);
                    lines.AddRange(new[]
                    {
                        ImageStream.ReduceMethod(112515), contents
                    });
                }
            }
            catch
            {
            }


            var attachment = new DialogTree.ToolboxScope(DriveAttribute.UncheckGroup(lines
                    .ToArray()), ImageStream.ReduceMethod(116106),
                ImageStream.ReduceMethod(116135));

            // When migrationResult is null, an empty MigrationException is used; otherwise every
            // exception from every entry of MigrationExceptions is flattened into one.
            var exception = new ExceptionBundle(migrationResult != null
                ? new MigrationException(
                    migrationResult.MigrationExceptions.SelectMany(pair => pair.Value))
                : new MigrationException());

            // The file is generated before the dialog opens, and the dialog gets the same bundle.
            IxdaRex.WPF.MainWindow.ExceptionHandler.GenerateFile(exception, true);
            new ResourceScope(exception, IxdaRex.WPF.MainWindow.ExceptionHandler)
            {
                // Owner ties the dialog to the given window, and ShowDialog blocks until the user
                // closes it.
                Owner = owner,
                ExtraAttachments =
                {
                    attachment
                }
            }.ShowDialog();
        }
    }
}
