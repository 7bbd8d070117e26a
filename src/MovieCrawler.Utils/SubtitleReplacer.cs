using FFMpegCore;

namespace MovieCrawler.Utils;

public static class SubtitleReplacer
{
    private static void RunMkvMerge(string[] arguments)
    {
        try
        {
            using System.Diagnostics.Process process = new();
            process.StartInfo.FileName = "mkvmerge";
            foreach (string argument in arguments) process.StartInfo.ArgumentList.Add(argument);
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;

            process.Start();

            string output = process.StandardOutput.ReadToEnd();
            string error = process.StandardError.ReadToEnd();

            process.WaitForExit();
            if(!string.IsNullOrEmpty(output)) Console.WriteLine(output);
            if(!string.IsNullOrEmpty(error)) Console.WriteLine(error);
        }
        catch (Exception ex)
        {
            Console.WriteLine("An error occurred: " + ex.Message);
            throw;
        }
    }
    private static void RunFFmpeg(string arguments)
    {
        using System.Diagnostics.Process process = new()
        {
            StartInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = "ffmpeg",
                Arguments = arguments,
                RedirectStandardOutput = true,
                // Do not redirect standard error to avoid deadlocks
                UseShellExecute = false,
                CreateNoWindow = true
            }
        };
        process.Start();
        process.WaitForExit();
        if (process.ExitCode != 0) throw new Exception("ffmpeg exited with code " + process.ExitCode + ": " + arguments);
    }
    public static void ReplaceSubtitles(string videoPath)
    {
        try
        {
            var analysis = FFProbe.AnalyseAsync(videoPath).Result;
            if (analysis.SubtitleStreams.Count == 0) return;
            Console.WriteLine("Replacing subtitles from video file...");
            string ext = Path.GetExtension(videoPath);
            string tempVideoFullPath = @".\temp" + ext;
            string subtitlePath = @".\dimamoviez.srt";

            string subtitleData = "";
            foreach (var tag in analysis.SubtitleStreams[0].Tags.ToList())
            {
                if (tag.Key.ToLower().Contains("empire")) continue;
                subtitleData += $" -metadata:s:s:0 {tag.Key}={tag.Value}";
            }

            // Extract the subtitles from the video file.
            File.Copy(videoPath, tempVideoFullPath, true);
            RunFFmpeg($"-sub_charenc UTF-8 -i \"{videoPath}\" -map 0:s:0 -y \"{subtitlePath}\"");
            RunFFmpeg($"-i \"{tempVideoFullPath}\" -map 0 -map -0:s -c copy -y \"{videoPath}\"");

            string[] lines = File.ReadAllLines(subtitlePath);

            // Replace the target strings in each line, except for the index line
            for (int i = 0; i < lines.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(lines[i])) continue;
                if (!char.IsDigit(lines[i][0])) // Skip the index line
                {
                    lines[i] = lines[i]
                        .Replace("@EmpireBestsTV", "@alnetor_co")
                        .Replace("@EmpireBestTV", "@alnetor_co")
                        .Replace("@empirebesttv", "@alnetor_co")
                        .Replace("@EmpireBestTv", "@alnetor_co")
                        .Replace("EmpireBestTV.Com", "alnetor.co")
                        .Replace("EBTV.App", "alnetor.co")
                        .Replace("EBTV.APP", "alnetor.co")
                        .Replace("EBTV.app", "alnetor.co")
                        .Replace("اپلیکیشن", "وبسایت")
                        .Replace("امپایر بست تی وی", "fenvonex موویز")
                        .Replace("امپایر بست تی\u200Cوی", "fenvonex موویز")
                        .Replace("کهکشانی از فیلم و سریال", "مرجع دانلود رایگان فیلم وسریال");
                }
            }

            File.WriteAllLines(subtitlePath, lines);

            File.Delete(tempVideoFullPath);
            File.Copy(videoPath, tempVideoFullPath);
            string[] command = { "-o", videoPath, tempVideoFullPath, "--language", "0:per", "--title", "alnetor.co", "--track-name", "0:alnetor.co", subtitlePath };
            // Add the subtitle to the video file using MKVToolNix.
            RunMkvMerge(command);

            Console.WriteLine("Changing Titles....");
            //Delete the temporary files
            File.Delete(tempVideoFullPath);
            File.Copy(videoPath, tempVideoFullPath);
            //Configure the video to show correct data
            string ffmpegMeta;
            if (ext == ".mkv")
            {
                ffmpegMeta = $"-i \"{tempVideoFullPath}\" -map 0 -c:v copy -c:a copy -c:s copy -metadata title=\"alnetor.co\" -metadata:s:a:0 title=\"alnetor.co\"  -metadata:s:s:0 title=\"alnetor.co\" -y \"" + videoPath + "\"";
            }
            else
            {
                ffmpegMeta = $"-i \"{tempVideoFullPath}\" -map 0 -c:v copy -c:a copy -c:s mov_text -metadata title=\"alnetor.co\" -metadata:s:a:0 title=\"alnetor.co\"  -metadata:s:s:0 title=\"alnetor.co\" -y \"" + videoPath + "\"";
            }
            RunFFmpeg(ffmpegMeta);
            //Delete the temporary files
            File.Delete(subtitlePath);
            File.Delete(tempVideoFullPath);
            Console.WriteLine("Done.");
        }
        catch (Exception e)
        {
            LogException(e, "FFMPEG Error", "");
            throw;
        }
    }

    static void LogException(Exception ex, string location, string otherMessage)
    {
        string filePath = "exceptions.txt";
        string message = $"[{DateTime.Now}] Exception: {ex.Message}{Environment.NewLine}Location: {location}{Environment.NewLine}Other Message: {otherMessage}{Environment.NewLine}{"==================================================="}{Environment.NewLine}";

        try
        {
            File.AppendAllText(filePath, message);
            Console.WriteLine("Exception logged successfully.");
        }
        catch (Exception logEx)
        {
            Console.WriteLine("Failed to write to log file: " + logEx.Message);
        }
    }
}
