// Stand-in for QuartzTypeLib, the DirectShow media player's COM interop, which is not to be had
// here. It plays no sound: it checks and remembers the rendered file and writes a line when it
// runs or stops it.
using System;
using System.IO;

namespace QuartzTypeLib
{
    public interface IMediaControl
    {
        void Run();
        void Stop();
        void RenderFile(string strFilename);
    }

    public interface FilgraphManager : IMediaControl { }

    public class FilgraphManagerClass : FilgraphManager
    {
        private string file = "";

        public void RenderFile(string strFilename)
        {
            if (!File.Exists(strFilename)) throw new FileNotFoundException("cannot render the file", strFilename);
            file = strFilename;
        }

        public void Run() { Console.WriteLine("media run " + file); }

        public void Stop() { Console.WriteLine("media stop " + file); }
    }
}
