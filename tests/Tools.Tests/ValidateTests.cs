/*
 * Runs the validator over a run's config files and checks its exit code and messages. Files
 * changed within a test stay changed, so each later run sees all the earlier damage.
 */
using System.IO;
using Xunit;

namespace Tools.Tests
{
    /// <summary>031 welsadex_validate: the config files against their schemas.</summary>
    public class ValidateTests
    {
        private const string Validate = "products/dotnet/bin/welsadex_validate.exe";

        [Fact]
        public void Validate_PassesTheShippedFilesAndReportsTheWorstFailure()
        {
            using (ToolRun run = new ToolRun())
            {
                string output;
                Assert.Equal(0, run.Run(Validate, "", out output));
                Assert.Contains("Validation OK", output);

                // schema-invalid (rc 1) and malformed (rc 2): the exit code is the highest
                File.WriteAllText(run.PathOf("products/dotnet/config/DefaultInstrConfig.xml"), "<default-instr-config><instrument/></default-instr-config>");
                // Exit code 1 while only DefaultInstrConfig.xml is schema-invalid.
                Assert.Equal(1, run.Run(Validate, "", out output));
                Assert.Contains("Validation of products\\dotnet\\config\\DefaultInstrConfig.xml failed", output);
                File.WriteAllText(run.PathOf("products/dotnet/config/StaticCounters.xml"), "<perf-counters>");
                // The malformed StaticCounters.xml now joins the still invalid file, and the code
                // becomes 2, the higher of 1 and 2.
                Assert.Equal(2, run.Run(Validate, "", out output));
                Assert.DoesNotContain("Validation OK", output);
            }
        }

        [Fact]
        public void Validate_OnlyInstrumentationWithDashI_AndMinusOneOnABadArgument()
        {
            using (ToolRun run = new ToolRun())
            {
                string output;
                File.WriteAllText(run.PathOf("products/dotnet/config/instances.xml"), "<instances><bad/></instances>");
                File.WriteAllText(run.PathOf("rules.xml"), "<instrumentation><instances><instance/></instances></instrumentation>");
                // With -i only the named file is validated, so the broken instances.xml goes
                // unreported.
                Assert.Equal(1, run.Run(Validate, "-i rules.xml", out output));
                Assert.Contains("Validation of rules.xml failed", output);
                Assert.DoesNotContain("instances.xml", output);
                // An unknown option gives exit status 255, the low eight bits of -1, and a message
                // naming the option.
                Assert.Equal(255, run.Run(Validate, "-x", out output)); // -1
                Assert.Contains("Invalid parameter -x", output);
            }
        }
    }
}
