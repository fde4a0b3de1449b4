/*
 * Builds an encrypted SQLCipher database with table t holding 1 and 2 in a fresh temp folder per
 * test instance, runs SqliteHelper.setSqlitePWD on it, then inspects the file through the
 * sqlcipher command-line shell.
 */
using System;
using System.Diagnostics;
using System.IO;
using SqliteLibrary;
using Xunit;

public class SqliteHelperTests
{
    string folder = Directory.CreateTempSubdirectory().FullName + "/";
    string key => "PRAGMA key = '" + folder + "shop_1234KEY_SUFFIX';";

    public SqliteHelperTests() => Sqlcipher(key + "CREATE TABLE t(a); INSERT INTO t VALUES(1),(2);");

    string Sqlcipher(string sql)
    {
        var p = Process.Start(new ProcessStartInfo("sqlcipher", folder + "shop.db") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
        p.StandardInput.Write(sql);
        p.StandardInput.Close();
        // Stderr is appended so shell errors such as "not a database" reach the assertions.
        return p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
    }

    [Fact]
    public void ExportsDatabaseUnderTerminalKey()
    {
        SqliteHelper.setSqlitePWD(folder, "shop", "12345678");
        Assert.Equal("1\n2\n", Sqlcipher(key + "SELECT a FROM t;"));
        // Reading without the key must fail, so the file is still encrypted.
        Assert.Contains("not a database", Sqlcipher("SELECT a FROM t;"));
        Assert.False(File.Exists(folder + "shopTARGET_SUFFIX"));
    }

    [Fact]
    public void BadTerminalCodeLeavesDatabase()
    {
        byte[] before = File.ReadAllBytes(folder + "shop.db");
        Assert.Throws<ArgumentOutOfRangeException>(() => SqliteHelper.setSqlitePWD(folder, "shop", "123"));
        // Assert.Throws matches the exact type, so a subclass of Exception would fail here.
        Assert.Throws<Exception>(() => SqliteHelper.setSqlitePWD(folder, "shop", "99995678"));
        Assert.Equal(before, File.ReadAllBytes(folder + "shop.db"));
    }
}
