using System;
using System.Text;
using Ray.Common;

namespace Phone
{
    /// <summary>
    /// Starts the app on the stand-in device and reads one command a line: tap ID [N], type ID
    /// TEXT, pick ID INDEX, page ID N, scroll ID, drag ID DY, menu TITLE, dialog positive|negative,
    /// date YYYY-MM-DD, back, screen, quit. An optional first argument is the API's address.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            if (args.Length > 0)
            {
                AppSettings.ApiUrl = args[0];
            }

            var device = new Device(typeof(Ray.MainActivity).Assembly);
            try
            {
                Console.WriteLine(device.Start());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length > 0)
                    {
                        Console.WriteLine(device.Run(line));
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("La app se detuvo: " + e);
                return 1;
            }
        }
    }
}
