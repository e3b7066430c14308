using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmPpr23BD;
using KNmPpr23WCF;
using Xunit;

// Each test starts the application-server stand-in on a free loopback port and drives KNmPpr23 as the
// COM client does: Set_Appserver, ProgramLogin, then the job.
public class KNmPpr23Tests : IDisposable
{
    private readonly Host host = new Host(0);
    private readonly KNmPpr23 server = new KNmPpr23();

    public KNmPpr23Tests()
    {
        server.Set_Appserver("localhost", host.Port.ToString());
        Assert.Equal(0, server.ProgramLogin(new object[] { "admin" }, out _, out _));
    }

    public void Dispose() => host.Dispose();

    private object[] Sql(string sql)
    {
        // Runs one statement through EjecutarSQL, requires code 0 and an empty error, and returns
        // the rows, each an object array.
        Assert.Equal(0, server.EjecutarSQL(new object[] { sql }, out object rows, out string error));
        Assert.Equal("", error);
        return (object[])rows;
    }

    [Fact]
    public void ProgramLogin_ReturnsTheServersAnswer()
    {
        Assert.Equal(0, server.ProgramLogin(new object[] { "admin" }, out object data, out string error));
        Assert.Equal(new object[] { "admin" }, data);
        Assert.Equal("", error);
    }

    [Fact]
    public void ProgramLogin_RefusedReturnsOne_NoServerReturnsZeroWithTheConnectionText()
    {
        Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out _, out string refused));
        Assert.NotEmpty(refused);

        // With the host stopped, nothing listens on its port, yet the client still answers 0 and
        // reports the failed connection only in error.
        host.Dispose();
        KNmPpr23 client = new KNmPpr23();
        client.Set_Appserver("localhost", host.Port.ToString());
        Assert.Equal(0, client.ProgramLogin(new object[] { "admin" }, out _, out string error));
        Assert.Contains("Could not connect", error);
        client.Dispose();
    }

    [Fact]
    public void AS_ApplyUpdates_ThenAS_GetRecords_ReadsThem()
    {
        Sql("CREATE TABLE Updates(Id, Name)");
        object owner = "owner";
        object delta = new object[] { new object[] { 1, "a" }, new object[] { 2, "b" }, new object[] { 3, "c" } };
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Updates", delta, 0, out int errors, ref owner));
        Assert.Equal(0, errors);

        object parameters = DBNull.Value;
        object[] rows = (object[])server.AS_GetRecords("Updates", 2, out int count, 0, null, ref parameters, ref owner);
        Assert.Equal(2, count);
        // SQLite hands integers back as Int64, so the inserted 1 and 2 read as 1L and 2L.
        Assert.Equal(new object[] { new object[] { 1L, "a" }, new object[] { 2L, "b" } }, rows);
        Assert.Equal("", parameters);
        Assert.Equal("owner", owner);

        parameters = 3;
        // The lone value 3 binds as @p1, and Count -1 skips the Take, so the one row with Id 3 is
        // all that returns.
        rows = (object[])server.AS_GetRecords("Updates", -1, out count, 0, "SELECT Name FROM Updates WHERE Id = @p1", ref parameters, ref owner);
        Assert.Equal(new object[] { new object[] { "c" } }, rows);
        Assert.Equal("", parameters);
    }

    [Fact]
    public void AS_Execute_RunsTheCommandWithItsParams()
    {
        object owner = null, parameters = new object[] { 7, "seven" };
        server.AS_Execute("Executed", "CREATE TABLE Executed(Id, Name)", ref owner, ref owner);
        server.AS_Execute("Executed", "INSERT INTO Executed VALUES (@p1, @p2)", ref parameters, ref owner);
        Assert.Equal(new object[] { new object[] { 7L, "seven" } }, Sql("SELECT * FROM Executed"));
    }

    [Fact]
    public void AS_Execute_FaultReachesTheCallerAsCOMException()
    {
        object owner = null;
        // The misspelt keyword makes SQLite fail; AS_Execute does not catch that, so it travels
        // back as a fault and the client raises it as COMException.
        COMException ex = Assert.Throws<COMException>(() => server.AS_Execute("Bad", "CREATE TABL Bad(A)", ref owner, ref owner));
        Assert.Contains("syntax error", ex.Message);
    }

    [Fact]
    public void AS_GetProviderNames_And_AS_GetParams_DescribeTheProviders()
    {
        Sql("CREATE TABLE Described(Code, Label)");
        object owner = null;
        // The list holds every table in the shared database, other tests' tables included, hence
        // Contains rather than Equal.
        Assert.Contains("Described", ((string)server.AS_GetProviderNames()).Split(','));
        Assert.Equal(new object[] { "Code", "Label" }, server.AS_GetParams("Described", ref owner));
    }

    [Fact]
    public void AS_DataRequest_And_AS_RowRequest_AnswerTheProvider()
    {
        Sql("CREATE TABLE Requested(Id, Name)");
        Sql("INSERT INTO Requested VALUES (1, 'one'), (2, 'two')");
        object owner = null;
        Assert.Equal(new object[] { "" }, server.AS_DataRequest("Requested", DBNull.Value));
        Assert.Equal(new object[] { 5, "x" }, server.AS_DataRequest("Requested", new object[] { 5, "x" }));
        Assert.Equal(new object[] { new object[] { 2L, "two" } }, server.AS_RowRequest("Requested", 2, 0, ref owner));
    }

    [Fact]
    public void EjecutarSQL_ReturnsRows_OrOneWithTheErrorText()
    {
        Assert.Equal(new object[] { new object[] { 2L, "b", null } }, Sql("SELECT 1 + 1, 'b', NULL"));
        // Unlike AS_Execute, EjecutarSQL catches the SQLite error itself, so the call returns 1
        // with the text instead of throwing.
        Assert.Equal(1, server.EjecutarSQL(new object[] { "SELEC 1" }, out _, out string error));
        Assert.Contains("syntax error", error);
    }

    [Fact]
    public void Generic_SendsItsInput_DBNullAsEmptyString()
    {
        Assert.Equal(0, server.Generic(new object[] { "a", 1 }, out object data));
        Assert.Equal(new object[] { "a", 1 }, data);
        server.Generic(DBNull.Value, out data);
        Assert.Equal(new object[] { "" }, data);
    }

    [Fact]
    public void BuscarFechaServidor_ReturnsTheServersDate()
    {
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_And_AsignaEmpresa_ReachTheServer()
    {
        server.ActualizarSalidas("KNmPpr23");
        server.AsignaEmpresa(new object[] { 1 });
    }

    [Fact]
    public void BuscarPathProgramaArreglo_ReturnsEachProgramsPath()
    {
        server.BuscarPathProgramaArreglo(new object[] { "a.exe", "b.exe" }, "", "U", "admin", out object paths);
        Assert.Equal(new object[] { Path.Combine(Environment.CurrentDirectory, "a.exe"), Path.Combine(Environment.CurrentDirectory, "b.exe") }, paths);
    }

    [Fact]
    public void GenerarRMT_ReturnsTheServersCount()
    {
        Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void Timeout_AfterTheServerWrote_IsNotSentAgain()
    {
        Sql("CREATE TABLE Slow(Id)");
        Sql("CREATE TABLE Filler(N)");
        // Filler gets the numbers 1 to 300, so the trigger's triple cross join counts 300 × 300 ×
        // 300 = 27,000,000 rows on each insert into Slow, far past a 100 ms timeout.
        Sql("INSERT INTO Filler WITH RECURSIVE c(x) AS (SELECT 1 UNION ALL SELECT x + 1 FROM c WHERE x < 300) SELECT x FROM c");
        Sql("CREATE TRIGGER Burn AFTER INSERT ON Slow BEGIN SELECT count(*) FROM Filler a, Filler b, Filler c; END");
        object owner = null;
        ShortTimeout();
        Assert.Throws<COMException>(() => server.AS_ApplyUpdates("Slow", new object[] { new object[] { 1 } }, 0, out _, ref owner));
        Sql("SELECT 1");
        // The field is read anew on each call, so the short timeout lands on whatever channel the
        // client holds now.
        ShortTimeout();
        Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "INSERT INTO Slow VALUES (2)" }, out _, out _));
        Assert.Equal(new object[] { new object[] { 1L }, new object[] { 2L } }, Sql("SELECT Id FROM Slow"));
    }

    private void ShortTimeout()
    {
        object channel = typeof(KNmPpr23).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
        ((IContextChannel)channel).OperationTimeout = TimeSpan.FromMilliseconds(100);
    }

    [Fact]
    public void LostConnection_ReconnectingMethodsLogInAgain_OthersThrow()
    {
        // EjecutarSQL gets rows after the server closed the connection, while Generic after a
        // second drop throws.
        host.DropSessions();
        Assert.Equal(new object[] { new object[] { 1L } }, Sql("SELECT 1"));
        host.DropSessions();
        Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out _));
    }

    [Fact]
    public void Dispose_ClosesTheChannel()
    {
        server.Dispose();
        Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out _));
    }
}
