using System.ServiceProcess;

namespace Evritra.Voice.WelvoroService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
             // Blocks until the service stops, and works only when the service control manager
             // starts the process.
             ServiceBase.Run(new WelvoroService());
        }
    }
}
