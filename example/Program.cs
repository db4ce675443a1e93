using System;
using System.Text;
using System.Threading.Tasks;
using FenneVo.Configuration;

namespace FenneVo {
    /// <summary>
    /// prints a record's configuration file from the first web root that answers
    /// </summary>
    class Program {
        static async Task<int> Main(string[] iArgs) {
            if (iArgs.Length <= 0) {
                Console.Error.WriteLine("usage: dotnet run --project example -- WEB_ROOT_URL [WEB_ROOT_URL ...]");
                return 1;
            }

            Record mRecord = new Record();
            mRecord.WebRootURL.AddRange(iArgs);

            Console.WriteLine(await Utility.GetWebResponseString(mRecord.ConfigWebPath, mRecord.WebRootURL, Encoding.UTF8));
            return 0;
        }
    }
}
