/*
 * Entry point: reads command-line options into a Display, then loads the first named file with
 * SPS2 and runs its main loop.
 */
using System;
using System.Collections.Generic;
using Tao.Lua;

namespace SPS2
{
    class SPS2Main
    {
        /// <summary>
        /// Takes the first digits-x-digits run anywhere in the text, e.g. "1024x768" sets 1024 by
        /// 768; text without a match leaves the size unchanged.
        /// </summary>
        static void parse_geometry(Display d, String expression){
            System.Text.RegularExpressions.Regex reg
                = new System.Text.RegularExpressions.Regex("([0-9]+)x([0-9]+)");
            System.Text.RegularExpressions.Match mch = reg.Match(expression);
            if(mch.Length >= 1){
                d.Width = int.Parse(mch.Groups[1].Value);
                d.Height = int.Parse(mch.Groups[2].Value);
            }
        }

        [STAThread]
        public static void Main()
        {
            log4net.Config.BasicConfigurator.Configure();
            // Element 0 is the program path, so options and file names start at index 1.
            String[] args = Environment.GetCommandLineArgs();
            if(args.Length > 1){
                Display d = new Display();
                d.Width = 800;
                d.Height = 600;
                d.setting.fullscreen = false;
                d.setting.showfps = true;
                d.setting.use_opengl = true;

                List<String> filenames = new List<String>();
                for(int i=1; i < args.Length; ){
                    int ilength = 1;
                    // Only the character after the dash matters, so "-fullscreen" acts as -f;
                    // unknown letters and a lone "-" are ignored.
                    if(args[i].StartsWith("-")){
                        if(args[i].Length > 1)
                        switch(args[i][1]){
                            case '?':
                            case 'h':
                                usage(args[0]);
                                break;
                            case 'f':
                                d.setting.fullscreen = true;
                                break;
                            case 'F':
                                d.setting.showfps = false;
                                break;
                            case 'G':
                                d.setting.use_opengl = false;
                                break;
                            case 'g':
                                // -g consumes two arguments; without the second it shows the usage.
                                ilength = 2;
                                if(i + 1 >= args.Length)
                                    usage(args[0]);
                                parse_geometry(d, args[i + 1]);
                                break;
                        }
                    }else{
                        filenames.Add(args[i]);
                    }

                    // Advances past the option and, for -g, past its value as well.
                    i += ilength;
                }

                SPS2 sps2 = new SPS2(d);
                d.SPS = sps2;
                if(filenames.Count == 0){
                    usage(args[0]);
                }
                // Only the first file name is used. The order matters: Load installs the
                // presentation and scenes, Reshape and InitGL set OpenGL state, and MainLoop
                // blocks until quit.
                sps2.Load(filenames[0]);
                sps2.Reshape();
                sps2.InitGL();
                sps2.MainLoop();
            }else{
                usage(args[0]);
            }
            Environment.Exit(0);
        }

        /// <summary>
        /// Exits with code 1, so every call ends the program there.
        /// </summary>
        static void usage(String progname)
        {
            Console.WriteLine("usage: sps2 [filename.lua]");
            Environment.Exit(1);
        }
    }
}
