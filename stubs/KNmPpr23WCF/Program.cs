// Stand-in for the application server: dotnet run --project stubs/KNmPpr23WCF -- PORT
using System;
using System.Threading;

using KNmPpr23WCF.Host host = new KNmPpr23WCF.Host(int.Parse(args[0]));
Console.WriteLine("IKNmPpr23WCF listening on 127.0.0.1:" + host.Port);
Thread.Sleep(Timeout.Infinite);
