// Stand-in for System.Data.SQLite: the few types and members the engine uses, each a thin
// wrapper over Mono.Data.Sqlite (Mono's fork of the same provider) running on the system's
// libsqlite3. Errors of the provider come out as SQLiteException with the SQLite result code.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteException : DbException
    {
        private readonly int _resultCode;

        public SQLiteException(string message, int resultCode, Exception inner)
            : base(message, inner)
        {
            _resultCode = resultCode;
            HResult = resultCode;
        }

        /// <summary>The SQLite result code, e.g. 19 for a constraint violation.</summary>
        public override int ErrorCode
        {
            get { return _resultCode; }
        }

        internal static SQLiteException From(SqliteException ex)
        {
            return new SQLiteException(ex.Message, (int)ex.ErrorCode, ex);
        }
    }

    /// <summary>
    /// In System.Data.SQLite this class derives from DbConnection. Here it is only IDisposable, so
    /// it cannot be passed where a DbConnection or IDbConnection is expected.
    /// </summary>
    public sealed class SQLiteConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SQLiteConnection(string connectionString)
        {
            Inner = new SqliteConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            try { Inner.Open(); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public void Close()
        {
            Inner.Close();
        }

        public SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(this, Inner.CreateCommand());
        }

        public SQLiteTransaction BeginTransaction()
        {
            try { return new SQLiteTransaction(this, Inner.BeginTransaction()); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public static void ClearAllPools()
        {
            SqliteConnection.ClearAllPools();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class SQLiteTransaction : IDisposable
    {
        internal readonly SqliteTransaction Inner;

        internal SQLiteTransaction(SQLiteConnection connection, SqliteTransaction inner)
        {
            Connection = connection;
            Inner = inner;
        }

        public SQLiteConnection Connection { get; private set; }

        public void Commit()
        {
            try { Inner.Commit(); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public void Rollback()
        {
            try { Inner.Rollback(); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    /// <summary>
    /// Here this is neither a DbCommand nor an IDbCommand, and it has no Parameters collection.
    /// System.Data.SQLite offers Parameters.Add and AddWithValue, and AddParameter exists only in
    /// this stub.
    /// </summary>
    public sealed class SQLiteCommand : IDisposable
    {
        internal readonly SqliteCommand Inner;

        internal SQLiteCommand(SQLiteConnection connection, SqliteCommand inner)
        {
            Connection = connection;
            Inner = inner;
        }

        public SQLiteConnection Connection { get; private set; }

        public string CommandText
        {
            get { return Inner.CommandText; }
            set { Inner.CommandText = value; }
        }

        /// <summary>
        /// This property is write-only here, while the library's Transaction property can also be
        /// read.
        /// </summary>
        public SQLiteTransaction Transaction
        {
            set { Inner.Transaction = value == null ? null : value.Inner; }
        }

        /// <summary>Adds a parameter; a null name binds it by position ("?").</summary>
        public void AddParameter(string name, object value)
        {
            var parameter = new SqliteParameter();
            if (name != null)
            {
                parameter.ParameterName = name;
            }
            parameter.Value = value ?? DBNull.Value;
            Inner.Parameters.Add(parameter);
        }

        public int ExecuteNonQuery()
        {
            try { return Inner.ExecuteNonQuery(); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public object ExecuteScalar()
        {
            try { return Inner.ExecuteScalar(); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public SQLiteDataReader ExecuteReader()
        {
            try { return new SQLiteDataReader(Inner.ExecuteReader()); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class SQLiteDataReader : DbDataReader
    {
        private readonly SqliteDataReader _inner;

        internal SQLiteDataReader(SqliteDataReader inner)
        {
            _inner = inner;
        }

        public override bool Read()
        {
            try { return _inner.Read(); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public override bool NextResult()
        {
            try { return _inner.NextResult(); }
            catch (SqliteException ex) { throw SQLiteException.From(ex); }
        }

        public override object this[int ordinal] { get { return _inner[ordinal]; } }
        public override object this[string name] { get { return _inner[name]; } }
        public override int Depth { get { return _inner.Depth; } }
        public override int FieldCount { get { return _inner.FieldCount; } }
        public override bool HasRows { get { return _inner.HasRows; } }
        public override bool IsClosed { get { return _inner.IsClosed; } }
        public override int RecordsAffected { get { return _inner.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return _inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return _inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return _inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return _inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return _inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return _inner.GetDouble(ordinal); }
        public override Type GetFieldType(int ordinal) { return _inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return _inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return _inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return _inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return _inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return _inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
        public override string GetString(int ordinal) { return _inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return _inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return _inner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }
        public override IEnumerator GetEnumerator() { return _inner.GetEnumerator(); }
        public override DataTable GetSchemaTable() { return _inner.GetSchemaTable(); }
        public override void Close() { _inner.Close(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
