// Runs the built host (Start.dll) as a process of its own in a fresh temporary working folder (where PlayerPrefs' file
// lives), feeds it input lines and returns everything it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public static class HostRun
{
    public static string StartDll => Path.Combine(AppContext.BaseDirectory, "Start.dll");

    // Runs the host on the lines (optionally starting at the named scene) in the given folder, or in a new one that is
    // removed afterwards.
    public static string Run(string[] lines, string scene = null, string workDir = null, int timeoutSeconds = 120)
    {
        string tempDir = workDir == null ? Directory.CreateTempSubdirectory("host-run-").FullName : null;
        workDir ??= tempDir;
        var info = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = workDir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(StartDll);
        if (scene != null)
        {
            info.ArgumentList.Add(scene);
        }
        var output = new StringBuilder();
        using (var process = new Process { StartInfo = info })
        {
            process.OutputDataReceived += (s, e) => Append(output, e.Data);
            process.ErrorDataReceived += (s, e) => Append(output, e.Data);
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            Task.Run(() =>
            {
                foreach (string line in lines)
                {
                    process.StandardInput.WriteLine(line);
                }
                process.StandardInput.Close();
            });
            if (!process.WaitForExit(timeoutSeconds * 1000))
            {
                process.Kill(true);
                Append(output, "[HOSTRUN] timed out after " + timeoutSeconds + " s");
            }
            process.WaitForExit();
        }
        if (tempDir != null)
        {
            Directory.Delete(tempDir, true);
        }
        return output.ToString();
    }

    // The id of the player a run logged in.
    public static string User(string output)
    {
        return Regex.Match(output, @"USER: (\w+)").Groups[1].Value;
    }

    static void Append(StringBuilder output, string line)
    {
        if (line != null)
        {
            lock (output)
            {
                output.AppendLine(line);
            }
        }
    }
}
