// Stand-in for the Forex Copier Remote application (ForexCopierRemoteReceiver.exe, and as a copy ForexCopierRemoteProvider.exe),
// a host program this repo doesn't hold: file version 1.0.0.0, it runs until it is closed.
using System.Threading;

namespace ForexCopierRemoteReceiver
{
    internal class Program
    {
        private static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
