/*
 * Runs a shell command through a hidden cmd.exe with captured output, and uses it to read the last
 * changed revision from svn info in the working directory.
 */
using System;
using System.Diagnostics;

namespace Cyrivan
{
    public class Os
    {
        public static string RunCmd(string command)
        {
            Process p = new Process();
            //启动cmd.exe
            p.StartInfo.FileName = "cmd.exe";
            //输出/c 并启动cmd.exe之后 执行的指令 说明 : /C 执行完cmd后　关闭cmd
            p.StartInfo.Arguments = "/c " + command;
            // Shell execution has to be off for the standard streams to be redirected.
            p.StartInfo.UseShellExecute = false;       // 关闭Shell的使用
            p.StartInfo.RedirectStandardInput = true;  //重定向输入
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;         //不显示cmd窗口
            p.Start();

            //向cmd.exe输入指令 
            p.StandardInput.WriteLine(command);
            // Besides Arguments, the command and exit are also written to standard input; only
            // standard output is read, and ReadToEnd waits until the process closes it.
            p.StandardInput.WriteLine("exit");
            
            
            string res = p.StandardOutput.ReadToEnd();

            return res;
        }

        public static string GetSvnRevision()
        {
            string match = "Last Changed Rev: ";

            string ret = "NoRevision";
            string command = "svn info|find \"" + match + "\"";
            try
			{
                string res = RunCmd(command);
                // The find filter leaves a line such as "Last Changed Rev: 1234"; any other output
                // returns "NoRevision", and Trim removes the trailing newline.
                if (String.IsNullOrEmpty(res) || !res.StartsWith(match))
                    return ret;
                string ver = res.Substring(match.Length);
                ver = ver.Trim();

                return ver;
			}
			catch (System.Exception e)
            {
				throw e;
			}
        }
    }
}
