// Plays the COM client: dotnet run --project example -- HOST PORT USER [SQL...]
using System;
using System.Linq;

KNmPpr23BD.KNmPpr23 server = new KNmPpr23BD.KNmPpr23();
server.Set_Appserver(args[0], args[1]);
if (server.ProgramLogin(new object[] { args[2] }, out object login, out string error) == 1)
{
    Console.WriteLine(error);
    return 1;
}
// ProgramLogin can return 0 and still fill error, as the tests show when no server answers, so
// that text is printed and the run goes on.
if (!string.IsNullOrEmpty(error)) Console.WriteLine(error);
Console.WriteLine("Server date: " + server.BuscarFechaServidor());
foreach (string sql in args.Skip(3))
{
    // A failing statement prints its error and the loop moves on; a null row set prints nothing.
    if (server.EjecutarSQL(new object[] { sql }, out object rows, out error) == 1)
        Console.WriteLine(error);
    else
        foreach (object[] row in (object[])rows ?? new object[0])
            Console.WriteLine(string.Join(" ", row));
}
server.Dispose();
return 0;
