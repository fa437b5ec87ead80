/*
 * Builds client URLs that match the IPC port name, TCP form and object URI that AutomationServer
 * registers.
 */
using GarraRio;

namespace GarraRio
{
    public static class AutomationUrls
    {
        public static string GetLocal()
        {
            return string.Format("ipc://{0}/{1}", "GarraRio", "GarraRioAutomation");
        }

        public static string GetRemote(string machine, string port)
        {
            return string.Format("tcp://{0}:{1}/{2}", machine, port, "GarraRioAutomation");
        }
    }
}
