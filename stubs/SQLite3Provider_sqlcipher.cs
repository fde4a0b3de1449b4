// Stand-in for SQLitePCLRaw.provider.sqlcipher, which NuGet here does not serve:
// the served sqlite3 provider, bound to Debian's SQLCipher library (libsqlcipher0).
global using SQLite3Provider_sqlcipher = SQLitePCL.SQLite3Provider_sqlite3;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

static class SqlcipherLoader
{
    [ModuleInitializer]
    internal static void Init() => NativeLibrary.SetDllImportResolver(typeof(SQLitePCL.SQLite3Provider_sqlite3).Assembly, (name, assembly, path) => NativeLibrary.Load("libsqlcipher.so.0"));
}
