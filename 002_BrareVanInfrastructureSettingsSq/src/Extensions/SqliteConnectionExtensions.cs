/*
 * Prepares SQLite connections for the settings store. Initialize switches the database to WAL
 * journaling and then creates the Migration and Setting tables. EnablePersistentWal calls
 * sqlite3_file_control on the connection's native handle to set the persist-WAL option for the
 * main database.
 */
using System;
using System.Runtime.InteropServices;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Models;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions;

internal static class SqliteConnectionExtensions
{
    private const int SQLITE_FCNTL_PERSIST_WAL = 0x0a;

    [DllImport("e_sqlite3", EntryPoint = "sqlite3_file_control", CallingConvention = CallingConvention.Cdecl)]
    private static extern int FileControl(
        IntPtr db, string? zDbName, int op, ref int arg);

    public static void Initialize(this ISQLiteConnection sqLiteConnection)
    {
        InitializeWal(sqLiteConnection);
        InitializeTables(sqLiteConnection);
    }

    private static void InitializeTables(this ISQLiteConnection sqLiteConnection)
    {
        sqLiteConnection.CreateTable<Migration>();
        sqLiteConnection.CreateTable<Setting>();
    }

    private static void InitializeWal(ISQLiteConnection sqLiteConnection) =>
        sqLiteConnection.CreateCommand("PRAGMA journal_mode=WAL;")
            .ExecuteScalar<string>();

    public static void EnablePersistentWal(this ISQLiteConnection connection)
    {
        int arg = 1;
        FileControl(connection.Handle.DangerousGetHandle(), "main", SQLITE_FCNTL_PERSIST_WAL, ref arg);
    }
}
