/*
 * Runs the built SPS2.exe under mono as a separate process and checks its exit codes and standard
 * output, both for the usage cases and for a run that loads a Lua file.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SPS2.Tests
{
    [Collection("SDL")]
    public class CommandLineTests
    {
        static int Run(string args, out string output)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "SPS2.exe " + args);
            psi.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                // Standard output is read to its end before waiting, so the child cannot block on
                // a full pipe while the test waits for it to exit.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        [Fact]
        public void UsageWithoutAFileOrOnAskingElseOptionsAreTakenAndTheFileLoads()
        {
            string output;
            // Empty arguments, -h and -? each make it print usage and exit with 1, even when a
            // file follows -?.
            foreach (string args in new[] { "", "-h", "-? talk.lua" })
            {
                Assert.Equal(1, Run(args, out output));
                Assert.StartsWith("usage:", output);
            }
            // The presentation ends the process itself once it is loading.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "quit.lua"), "os.exit(3)\nsps_endpage()\n");
            // Exit code 3 can only come from os.exit(3) in quit.lua, which shows that the options
            // before the file were accepted and the file ran.
            Assert.Equal(3, Run("-g 640x480 -F -G quit.lua", out output));
        }
    }
}
