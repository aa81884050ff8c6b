// Stand-in for Microsoft SQL Server, which cannot be had on these machines. It speaks the part of
// TDS 7.4 (MS-TDS) that System.Data.SqlClient uses and hands every statement to SQLite, which does
// the SQL work. Usage: SqlServer <port> <data file> [file.sql ...]; it listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

static class Program
{
	static void Main(string[] args)
	{
		string connection = new SqliteConnectionStringBuilder { DataSource = args[1], DefaultTimeout = 30 }.ToString();
		using (SqliteConnection db = new SqliteConnection(connection))
		{
			db.Open();
			using (SqliteCommand wal = new SqliteCommand("PRAGMA journal_mode=WAL", db))
				wal.ExecuteNonQuery();
			foreach (string script in args.Skip(2))
				using (SqliteCommand run = new SqliteCommand(File.ReadAllText(script), db))
					run.ExecuteNonQuery();
		}
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + args[0]);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => new Session(client, connection).Run()) { IsBackground = true }.Start();
		}
	}
}

// A response under construction: the token stream of one TDS message.
class Tds
{
	public readonly MemoryStream Data = new MemoryStream();

	public Tds B(int v) { Data.WriteByte((byte)v); return this; }
	public Tds U16(int v) { return Raw(BitConverter.GetBytes((ushort)v)); }
	public Tds I32(long v) { return Raw(BitConverter.GetBytes((int)v)); }
	public Tds I64(long v) { return Raw(BitConverter.GetBytes(v)); }
	public Tds Raw(byte[] bytes) { Data.Write(bytes, 0, bytes.Length); return this; }
	public Tds BVarChar(string s) { return B(s.Length).Raw(Encoding.Unicode.GetBytes(s)); }
	public Tds UsVarChar(string s) { return U16(s.Length).Raw(Encoding.Unicode.GetBytes(s)); }

	// A token whose body starts with its USHORT length.
	public Tds Token(int type, Action<Tds> body)
	{
		Tds inner = new Tds();
		body(inner);
		return B(type).U16((int)inner.Data.Length).Raw(inner.Data.ToArray());
	}

	public Tds EnvChange(int type, byte[] newValue, byte[] oldValue)
	{
		return Token(0xE3, t => t.B(type).Raw(newValue).Raw(oldValue));
	}

	public static byte[] Text(string s) { return new Tds().BVarChar(s).Data.ToArray(); }
	public static byte[] Bytes(byte[] b) { return new Tds().B(b.Length).Raw(b).Data.ToArray(); }

	public Tds Done(int token, int status, int command, long count)
	{
		return B(token).U16(status).U16(command).I64(count);
	}

	public Tds Error(string message)
	{
		// Every error goes out with the same number, state and class, whatever failed, unlike SQL
		// Server, which reports each error with its own number and severity.
		return Token(0xAA, t => t.I32(50000).B(1).B(16).UsVarChar(message).BVarChar("SqlServer").BVarChar("").I32(1));
	}
}

class Session
{
	const int PacketSize = 4096;
	const int DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttention = 0x20;
	const int SelectCommand = 0xC1, OtherCommand = 0xC3;
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
	static readonly Regex SetStatement = new Regex(@"\bSET\s+((?:\w+\s*,\s*)*\w+)\s+(ON|OFF|-?\d+)\b\s*;?", RegexOptions.IgnoreCase);
	static long transactions;

	readonly TcpClient client;
	readonly NetworkStream net;
	readonly SqliteConnection db;
	bool formatOnly, browse;
	byte[] transaction;

	public Session(TcpClient client, string connection)
	{
		this.client = client;
		net = client.GetStream();
		db = new SqliteConnection(connection);
	}

	public void Run()
	{
		try
		{
			db.Open();
			byte type, status;
			byte[] message;
			while ((message = ReadMessage(out type, out status)) != null)
			{
				if ((status & 0x18) != 0)
					Reset((status & 0x10) != 0);
				Handle(type, message);
			}
		}
		catch (Exception e) when (!(e is IOException))
		{
			Console.Error.WriteLine(e);
		}
		catch (IOException)
		{
		}
		finally
		{
			db.Dispose();
			client.Close();
		}
	}

	byte[] ReadMessage(out byte type, out byte status)
	{
		MemoryStream body = new MemoryStream();
		type = status = 0;
		for (bool first = true; ; first = false)
		{
			byte[] header = ReadExact(8);
			if (header == null)
				return null;
			if (first)
			{
				type = header[0];
				status = header[1];
			}
			byte[] part = ReadExact(((header[2] << 8) | header[3]) - 8);
			body.Write(part, 0, part.Length);
			if ((header[1] & 1) != 0)
				return body.ToArray();
		}
	}

	byte[] ReadExact(int count)
	{
		byte[] buffer = new byte[count];
		for (int read = 0; read < count; )
		{
			int n = net.Read(buffer, read, count - read);
			if (n == 0)
				return null;
			read += n;
		}
		return buffer;
	}

	void Send(Tds response)
	{
		byte[] data = response.Data.ToArray();
		byte id = 1;
		int offset = 0;
		do
		{
			int size = Math.Min(PacketSize - 8, data.Length - offset);
			bool last = offset + size == data.Length;
			byte[] packet = new byte[size + 8];
			packet[0] = 0x04;
			packet[1] = (byte)(last ? 1 : 0);
			packet[2] = (byte)((size + 8) >> 8);
			packet[3] = (byte)(size + 8);
			packet[6] = id++;
			Array.Copy(data, offset, packet, 8, size);
			net.Write(packet, 0, packet.Length);
			offset += size;
		} while (offset < data.Length);
	}

	// A pooled connection asks for a clean session: its transaction, unless kept, and its SET options go.
	void Reset(bool keepTransaction)
	{
		// Only the open transaction and the two SET flags are cleared; the SQLite connection stays
		// open, so anything else it holds, such as temporary tables, survives, unlike a SQL Server
		// reset.
		if (transaction != null && !keepTransaction)
		{
			Exec("ROLLBACK");
			transaction = null;
		}
		formatOnly = browse = false;
	}

	void Handle(byte type, byte[] message)
	{
		switch (type)
		{
			case 0x12:
				Send(new Tds().Raw(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 2, 0, 0 }));
				break;
			// Any login is answered with success without the login packet being read, so no user
			// name or password is checked, unlike SQL Server, which refuses a login it cannot
			// authenticate.
			case 0x10:
				Send(new Tds().EnvChange(1, Tds.Text("master"), Tds.Text("master"))
					.EnvChange(7, Tds.Bytes(Collation), Tds.Bytes(new byte[0]))
					.Token(0xAD, t => t.B(1).Raw(new byte[] { 0x74, 0, 0, 4 }).BVarChar("SqlServer").Raw(new byte[] { 11, 0, 0, 0 }))
					.EnvChange(4, Tds.Text(PacketSize.ToString()), Tds.Text(PacketSize.ToString()))
					.Done(0xFD, 0, 0, 0));
				break;
			case 0x01:
				int headers = BitConverter.ToInt32(message, 0);
				Send(Batch(Encoding.Unicode.GetString(message, headers, message.Length - headers), new List<KeyValuePair<string, object>>(), false));
				break;
			case 0x03:
				Send(Rpc(message));
				break;
			case 0x0E:
				Send(TransactionRequest(BitConverter.ToUInt16(message, BitConverter.ToInt32(message, 0))));
				break;
			case 0x06:
				Send(new Tds().Done(0xFD, DoneAttention, 0, 0));
				break;
			default:
				Send(new Tds().Error("TDS message type " + type + " is not supported.").Done(0xFD, DoneError, 0, 0));
				break;
		}
	}

	Tds TransactionRequest(int request)
	{
		Tds response = new Tds();
		byte[] none = Tds.Bytes(new byte[0]);
		if (request == 5)
		{
			Exec("BEGIN");
			transaction = BitConverter.GetBytes(Interlocked.Increment(ref transactions));
			response.EnvChange(8, Tds.Bytes(transaction), none);
		}
		else if ((request == 7 || request == 8) && transaction != null)
		{
			Exec(request == 7 ? "COMMIT" : "ROLLBACK");
			response.EnvChange(request == 7 ? 9 : 10, none, Tds.Bytes(transaction));
			transaction = null;
		}
		return response.Done(0xFD, 0, 0, 0);
	}

	void Exec(string sql)
	{
		using (SqliteCommand command = new SqliteCommand(sql, db))
			command.ExecuteNonQuery();
	}

	// RPC: only sp_executesql, whose first two parameters are the statement and its declarations.
	Tds Rpc(byte[] m)
	{
		int p = BitConverter.ToInt32(m, 0);
		int nameLength = BitConverter.ToUInt16(m, p);
		p += 2;
		string procedure = nameLength == 0xFFFF ? "#" + BitConverter.ToUInt16(m, p) : Encoding.Unicode.GetString(m, p, nameLength * 2);
		p += nameLength == 0xFFFF ? 4 : nameLength * 2 + 2;
		List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
		while (p < m.Length)
		{
			string name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
			p += m[p] * 2 + 2;
			parameters.Add(new KeyValuePair<string, object>(name, ReadValue(m, ref p)));
		}
		// Only sp_executesql, given by name or as id 10, is run; any other procedure gets an error
		// here, while SQL Server would run it.
		if (procedure != "#10" && procedure.ToLowerInvariant() != "sp_executesql")
			return new Tds().Error("Procedure " + procedure + " is not supported.").Done(0xFE, DoneError, 0, 0);
		return Batch((string)parameters[0].Value, parameters.Skip(2).ToList(), true);
	}

	static object ReadValue(byte[] m, ref int p)
	{
		byte type = m[p++];
		switch (type)
		{
			case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
			{
				int length = m[p + 1];
				p += 2 + length;
				return length == 0 ? null : Fixed(type, m, p - length, length);
			}
			case 0x6A: case 0x6C:
			{
				int scale = m[p + 2], length = m[p + 3];
				p += 4 + length;
				if (length == 0)
					return null;
				decimal value = 0;
				for (int i = length - 1; i > 1; i--)
					value = value * 256 + m[p - length + i];
				return (double)((m[p - length] == 0 ? -value : value) / (decimal)Math.Pow(10, scale));
			}
			case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
			{
				int max = BitConverter.ToUInt16(m, p);
				p += 2 + (type == 0xA5 || type == 0xAD ? 0 : 5);
				byte[] data;
				if (max == 0xFFFF)
					data = ReadPlp(m, ref p);
				else
				{
					int length = BitConverter.ToUInt16(m, p);
					p += 2;
					data = length == 0xFFFF ? null : m.Skip(p).Take(length).ToArray();
					p += data == null ? 0 : length;
				}
				return Decode(type, data);
			}
			case 0x63: case 0x23: case 0x22:
			{
				p += 4 + (type == 0x22 ? 0 : 5);
				int length = BitConverter.ToInt32(m, p);
				p += 4;
				if (length == -1)
					return null;
				p += length;
				return Decode(type, m.Skip(p - length).Take(length).ToArray());
			}
			default:
				// A parameter of any other type throws outside Batch's handler, so Run logs it and
				// closes the connection, while SQL Server accepts every TDS data type.
				throw new NotSupportedException("parameter type " + type);
		}
	}

	static object Fixed(byte type, byte[] m, int p, int length)
	{
		switch (type)
		{
			case 0x26: return length == 8 ? BitConverter.ToInt64(m, p) : length == 4 ? BitConverter.ToInt32(m, p) : length == 2 ? BitConverter.ToInt16(m, p) : (long)m[p];
			case 0x68: return m[p] != 0 ? 1L : 0L;
			case 0x6D: return length == 8 ? BitConverter.ToDouble(m, p) : BitConverter.ToSingle(m, p);
			case 0x6E: return (length == 8 ? ((long)BitConverter.ToInt32(m, p) << 32 | BitConverter.ToUInt32(m, p + 4)) : BitConverter.ToInt32(m, p)) / 10000.0;
			case 0x24: return new Guid(m.Skip(p).Take(16).ToArray()).ToString();
			default:
				DateTime moment = length == 8
					? new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, p)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, p + 4) * 10 / 3.0))
					: new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(m, p)).AddMinutes(BitConverter.ToUInt16(m, p + 2));
				return moment.ToString(moment.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
		}
	}

	static byte[] ReadPlp(byte[] m, ref int p)
	{
		bool isNull = BitConverter.ToUInt64(m, p) == ulong.MaxValue;
		p += 8;
		if (isNull)
			return null;
		MemoryStream data = new MemoryStream();
		for (int chunk; (chunk = BitConverter.ToInt32(m, p)) != 0; p += chunk)
			data.Write(m, p += 4, chunk);
		p += 4;
		return data.ToArray();
	}

	static object Decode(byte type, byte[] data)
	{
		if (data == null)
			return null;
		if (type == 0xE7 || type == 0xEF || type == 0x63)
			return Encoding.Unicode.GetString(data);
		if (type == 0xA7 || type == 0xAF || type == 0x23)
			return Encoding.Latin1.GetString(data);
		return data;
	}

	// Runs a batch: SET statements change the session; the text between them goes to SQLite.
	Tds Batch(string text, List<KeyValuePair<string, object>> parameters, bool rpc)
	{
		Tds response = new Tds();
		int done = rpc ? 0xFF : 0xFD, status = 0;
		try
		{
			int start = 0;
			foreach (Match set in SetStatement.Matches(text).Cast<Match>().Concat(new Match[] { null }))
			{
				string sql = set == null ? text.Substring(start) : text.Substring(start, set.Index - start);
				if (sql.Trim().Trim(';').Trim().Length > 0)
					Execute(sql, parameters, response, done);
				if (set == null)
					break;
				start = set.Index + set.Length;
				string option = set.Groups[1].Value.ToUpperInvariant();
				bool on = set.Groups[2].Value.ToUpperInvariant() == "ON";
				// Only FMTONLY and NO_BROWSETABLE take effect; any other SET statement is cut out
				// of the batch and ignored, where SQL Server would apply it.
				if (option == "FMTONLY")
					formatOnly = on;
				else if (option == "NO_BROWSETABLE")
					browse = on;
			}
		}
		catch (Exception e)
		{
			response.Error(e.Message);
			status = DoneError;
		}
		if (rpc)
			return response.B(0x79).I32(0).Done(0xFE, status, 0, 0);
		return response.Done(0xFD, status, 0, 0);
	}

	void Execute(string sql, List<KeyValuePair<string, object>> parameters, Tds response, int done)
	{
		using (SqliteCommand command = new SqliteCommand(sql, db))
		{
			foreach (KeyValuePair<string, object> parameter in parameters)
				command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				bool results = false;
				do
				{
					if (reader.FieldCount == 0)
						continue;
					results = true;
					DataTable schema = reader.GetSchemaTable();
					List<object[]> rows = new List<object[]>();
					while (!formatOnly && reader.Read())
					{
						object[] values = new object[reader.FieldCount];
						reader.GetValues(values);
						rows.Add(values);
					}
					WriteResult(schema, rows, response);
					response.Done(done, DoneMore | DoneCount, SelectCommand, rows.Count);
				} while (reader.NextResult());
				if (!results || reader.RecordsAffected >= 0)
					response.Done(done, DoneMore | DoneCount, OtherCommand, Math.Max(reader.RecordsAffected, 0));
			}
		}
	}

	// Column types follow SQLite's declared type, or the value's type for an expression.
	static char Kind(string declared, IEnumerable<object> values)
	{
		string type = (declared ?? "").ToUpperInvariant();
		object first = values.FirstOrDefault(v => v != null && !(v is DBNull));
		if (type.Length == 0 || type == "BLOB")
			type = first is long ? "INTEGER" : first is double ? "REAL" : "TEXT";
		if (type.Contains("BIGINT") || type == "INTEGER")
			return 'L';
		if (type.Contains("INT"))
			return 'I';
		if (type.Contains("BIT") || type.Contains("BOOL"))
			return 'B';
		// A decimal, numeric or money column is sent as a float, unlike SQL Server, which keeps
		// those types exact.
		if (new[] { "REAL", "FLOA", "DOUB", "DEC", "NUM", "MONEY" }.Any(type.Contains))
			return 'F';
		if (type.Contains("DATE") || type.Contains("TIME"))
			return 'D';
		return type.Contains("MAX") || type.Contains("TEXT") ? 'M' : 'S';
	}

	void WriteResult(DataTable schema, List<object[]> rows, Tds response)
	{
		int count = schema.Rows.Count;
		char[] kinds = new char[count];
		response.B(0x81).U16(count);
		for (int i = 0; i < count; i++)
		{
			int column = i;
			kinds[i] = Kind(schema.Rows[i]["DataTypeName"] as string, rows.Select(r => r[column]));
			response.I32(0).B(0x09).B(0);
			switch (kinds[i])
			{
				case 'L': response.B(0x26).B(8); break;
				case 'I': response.B(0x26).B(4); break;
				case 'B': response.B(0x68).B(1); break;
				case 'F': response.B(0x6D).B(8); break;
				case 'D': response.B(0x6F).B(8); break;
				case 'S': response.B(0xE7).U16(8000).Raw(Collation); break;
				default: response.B(0xE7).U16(0xFFFF).Raw(Collation); break;
			}
			response.BVarChar((string)schema.Rows[i]["ColumnName"]);
		}
		if (browse)
			WriteBrowseInfo(schema, response);
		foreach (object[] row in rows)
		{
			response.B(0xD1);
			for (int i = 0; i < count; i++)
				WriteValue(kinds[i], row[i], response);
		}
	}

	// Browse mode: the base table of each column, its base name and whether it is in the key.
	static void WriteBrowseInfo(DataTable schema, Tds response)
	{
		List<string> tables = schema.Rows.Cast<DataRow>().Select(r => r["BaseTableName"] as string)
			.Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
		response.Token(0xA4, t => tables.ForEach(name => t.B(1).UsVarChar(name)));
		response.Token(0xA5, t =>
		{
			for (int i = 0; i < schema.Rows.Count; i++)
			{
				DataRow column = schema.Rows[i];
				string table = column["BaseTableName"] as string, baseName = column["BaseColumnName"] as string;
				if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(baseName))
				{
					t.B(i + 1).B(0).B(0x04);
					continue;
				}
				bool renamed = baseName != (string)column["ColumnName"];
				t.B(i + 1).B(tables.IndexOf(table) + 1).B((true.Equals(column["IsKey"]) ? 0x08 : 0) | (renamed ? 0x20 : 0));
				if (renamed)
					t.BVarChar(baseName);
			}
		});
	}

	static void WriteValue(char kind, object value, Tds response)
	{
		if (value is DBNull || value == null)
		{
			if (kind == 'M')
				response.I64(-1);
			else if (kind == 'S')
				response.U16(0xFFFF);
			else
				response.B(0);
			return;
		}
		CultureInfo invariant = CultureInfo.InvariantCulture;
		switch (kind)
		{
			case 'L': response.B(8).I64(Convert.ToInt64(value, invariant)); break;
			case 'I': response.B(4).I32(Convert.ToInt32(value, invariant)); break;
			case 'B': response.B(1).B(value is string text ? (text == "1" || text.ToLowerInvariant() == "true" ? 1 : 0) : Convert.ToInt64(value, invariant) != 0 ? 1 : 0); break;
			case 'F': response.B(8).Raw(BitConverter.GetBytes(Convert.ToDouble(value, invariant))); break;
			case 'D':
				DateTime moment = DateTime.Parse(Convert.ToString(value, invariant), invariant);
				TimeSpan since = moment - new DateTime(1900, 1, 1);
				response.B(8).I32(since.Days).Raw(BitConverter.GetBytes((uint)Math.Round((since - TimeSpan.FromDays(since.Days)).TotalMilliseconds * 0.3)));
				break;
			case 'S':
				string s = value is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(value, invariant);
				response.U16(Math.Min(s.Length, 4000) * 2).Raw(Encoding.Unicode.GetBytes(s.Length > 4000 ? s.Substring(0, 4000) : s));
				break;
			default:
				byte[] bytes = Encoding.Unicode.GetBytes(value is byte[] blob ? Encoding.UTF8.GetString(blob) : Convert.ToString(value, invariant));
				response.I64(bytes.Length);
				if (bytes.Length > 0)
					response.I32(bytes.Length).Raw(bytes);
				response.I32(0);
				break;
		}
	}
}
