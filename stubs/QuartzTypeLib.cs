// Stand-in for QuartzTypeLib, the DirectShow media player's COM interop, which is not to be had
// here. It plays no sound: a graph checks and keeps each file rendered into it, and writes a line
// naming them all when it runs, stops or is set to a position.
using System;
using System.Collections.Generic;
using System.IO;

namespace QuartzTypeLib
{
    public interface IMediaControl
    {
        void Run();
        void Stop();
        void RenderFile(string strFilename);
    }

    public interface IMediaPosition
    {
        double CurrentPosition { set; }
    }

    public interface FilgraphManager : IMediaControl { }

    public class FilgraphManagerClass : FilgraphManager, IMediaPosition
    {
        private readonly List<string> files = new List<string>();

        public void RenderFile(string strFilename)
        {
            if (!File.Exists(strFilename)) throw new FileNotFoundException("cannot render the file", strFilename);
            files.Add(strFilename);
        }

        public double CurrentPosition { set { Console.WriteLine("media position " + value + " " + Files()); } }

        public void Run() { Console.WriteLine("media run " + Files()); }

        public void Stop() { Console.WriteLine("media stop " + Files()); }

        private string Files() { return string.Join(" + ", files.ToArray()); }
    }
}
