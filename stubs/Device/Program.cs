// The phone stand-in: starts the real App on the text-screen platform and runs its main thread. Each time the app
// has settled it prints the screen, then reads one command from standard input.
using System;
using System.Threading;
using SolmeZa;

namespace TextPhone
{
    static class Program
    {
        static void Main()
        {
            var phone = Phone.Start(Console.Out);
            var settled = new ManualResetEventSlim();
            var running = true;
            phone.MainThread.BeginInvoke(() => new App());
            new Thread(() =>
            {
                string line;
                do
                {
                    settled.Wait();
                    settled.Reset();
                    line = Console.ReadLine();
                    var command = line ?? "quit";
                    phone.MainThread.BeginInvoke(() => running = phone.Do(command));
                }
                while (line != null);
            }) { IsBackground = true }.Start();
            while (running)
            {
                phone.Settle();
                Console.WriteLine();
                Console.Write(phone.Render());
                settled.Set();
                phone.MainThread.RunNext();
            }
        }
    }
}
