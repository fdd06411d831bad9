// Stand-in for SQL Server (not Microsoft's code): a small TDS 7.4 server on loopback that hands every
// login and request to MariaDB through MySqlConnector. It speaks only what SqlClient needs here:
// PRELOGIN without encryption, LOGIN7, SQL batches, RPC sp_executesql, transaction manager requests
// and attention. Results go back as integers, floats and nvarchar(max) text.
// Usage: SqlServer [port (1433)] [MariaDB host (localhost)] [MariaDB port (3306)]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySqlConnector;

public static class SqlServer
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
		string host = args.Length > 1 ? args[1] : "localhost";
		uint hostPort = args.Length > 2 ? uint.Parse(args[2]) : 3306;
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => new TdsSession(client, host, hostPort).Run()) { IsBackground = true }.Start();
		}
	}
}

class TdsSession
{
	const byte DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

	readonly TcpClient _client;
	readonly Stream _stream;
	readonly string _host;
	readonly uint _hostPort;
	readonly MemoryStream _out = new MemoryStream();
	readonly BinaryWriter _w;
	MySqlConnection _db;
	MySqlTransaction _tran;
	long _tranId;
	int _packetSize = 4096;

	public TdsSession(TcpClient client, string host, uint hostPort)
	{
		_client = client;
		_stream = client.GetStream();
		_host = host;
		_hostPort = hostPort;
		_w = new BinaryWriter(_out, Encoding.Unicode);
	}

	public void Run()
	{
		try
		{
			byte type;
			byte[] message;
			while ((message = Receive(out type)) != null)
			{
				switch (type)
				{
					case 0x12: PreLogin(); break;
					case 0x10: if (!Login(message)) return; break;
					case 0x01: Execute(Ucs2(message, HeadersLength(message), message.Length - HeadersLength(message)), new List<MySqlParameter>()); break;
					case 0x03: Rpc(message); break;
					case 0x0E: TransactionManager(message); break;
					// Requests run to the end before the next message is read, so an attention
					// only gets its DONE reply; SQL Server would cancel the running request.
					case 0x06: Done(DONE_ATTN, 0); break;
					default: Error(0, "TDS message type " + type + " is not supported."); Done(DONE_ERROR, 0); break;
				}
				Send();
			}
		}
		catch (IOException)
		{
		}
		finally
		{
			if (_db != null)
				_db.Dispose();
			_client.Close();
		}
	}

	// Reads one message, which may span several packets; null at the end of the stream.
	byte[] Receive(out byte type)
	{
		MemoryStream message = new MemoryStream();
		byte[] header = new byte[8];
		type = 0;
		while (true)
		{
			if (!ReadFully(header))
				return null;
			type = header[0];
			byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
			if (!ReadFully(body))
				return null;
			message.Write(body, 0, body.Length);
			if ((header[1] & 0x01) != 0)
				return message.ToArray();
		}
	}

	bool ReadFully(byte[] buffer)
	{
		for (int read = 0, n; read < buffer.Length; read += n)
		{
			n = _stream.Read(buffer, read, buffer.Length - read);
			if (n == 0)
				return false;
		}
		return true;
	}

	// Sends what the tokens wrote as one tabular result, split into packets.
	void Send()
	{
		byte[] data = _out.ToArray();
		_out.SetLength(0);
		int chunk = _packetSize - 8;
		byte id = 1;
		for (int offset = 0; offset < data.Length || offset == 0; offset += chunk)
		{
			int length = Math.Min(chunk, data.Length - offset);
			bool last = offset + length >= data.Length;
			byte[] packet = new byte[length + 8];
			packet[0] = 0x04;
			packet[1] = (byte)(last ? 0x01 : 0x00);
			packet[2] = (byte)(packet.Length >> 8);
			packet[3] = (byte)packet.Length;
			packet[6] = id++;
			Array.Copy(data, offset, packet, 8, length);
			_stream.Write(packet, 0, packet.Length);
			if (last)
				break;
		}
	}

	void PreLogin()
	{
		// Options: version, encryption (not supported), instance, thread id, MARS; then their data.
		byte[] lengths = { 6, 1, 1, 4, 1 };
		int offset = lengths.Length * 5 + 1;
		for (byte option = 0; option < lengths.Length; option++)
		{
			_w.Write(option);
			_w.Write((byte)(offset >> 8));
			_w.Write((byte)offset);
			_w.Write((byte)0);
			_w.Write(lengths[option]);
			offset += lengths[option];
		}
		_w.Write((byte)0xFF);
		_w.Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0 });
		_w.Write(new byte[] { 2, 0, 0, 0, 0, 0, 0 });
	}

	bool Login(byte[] m)
	{
		_packetSize = BitConverter.ToInt32(m, 8);
		string user = Ucs2(m, BitConverter.ToUInt16(m, 40), BitConverter.ToUInt16(m, 42) * 2);
		int passwordOffset = BitConverter.ToUInt16(m, 44);
		byte[] password = new byte[BitConverter.ToUInt16(m, 46) * 2];
		for (int i = 0; i < password.Length; i++)
		{
			int b = m[passwordOffset + i] ^ 0xA5;
			password[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
		}
		string database = Ucs2(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);

		MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
		builder.Server = _host;
		builder.Port = _hostPort;
		builder.UserID = user;
		builder.Password = Encoding.Unicode.GetString(password);
		builder.Database = database;
		builder.AllowUserVariables = true;
		builder.TreatTinyAsBoolean = false;
		builder.Pooling = false;
		try
		{
			_db = new MySqlConnection(builder.ConnectionString);
			_db.Open();
		}
		catch (Exception ex)
		{
			// A MariaDB error keeps MariaDB's number, so a failed login need not show SQL Server's
			// login failure number.
			Error(ex is MySqlException ? ((MySqlException)ex).Number : 18456, ex.Message);
			Done(DONE_ERROR, 0);
			Send();
			return false;
		}

		EnvChange(1, BVarChar(_db.Database), BVarChar(""));
		EnvChange(7, BVarByte(Collation), BVarByte(new byte[0]));
		byte[] name = BVarChar("SQL Server stand-in");
		_w.Write((byte)0xAD);
		_w.Write((ushort)(1 + 4 + name.Length + 4));
		_w.Write((byte)1);
		_w.Write(new byte[] { 0x74, 0, 0, 0x04 });
		_w.Write(name);
		_w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
		EnvChange(4, BVarChar(_packetSize.ToString()), BVarChar(_packetSize.ToString()));
		Done(0, 0);
		return true;
	}

	void Rpc(byte[] m)
	{
		int p = HeadersLength(m);
		int nameLength = BitConverter.ToUInt16(m, p);
		p += 2;
		bool executeSql;
		if (nameLength == 0xFFFF)
		{
			executeSql = BitConverter.ToUInt16(m, p) == 10;
			p += 2;
		}
		else
		{
			executeSql = Ucs2(m, p, nameLength * 2).ToLowerInvariant().EndsWith("sp_executesql");
			p += nameLength * 2;
		}
		p += 2; // option flags
		if (!executeSql)
		{
			// Any other procedure is refused with an error, where SQL Server would run it.
			Error(2812, "Only sp_executesql is supported by this stand-in.");
			Done(DONE_ERROR, 0);
			return;
		}

		string statement = null;
		List<MySqlParameter> parameters = new List<MySqlParameter>();
		for (int index = 0; p < m.Length; index++)
		{
			string name = Ucs2(m, p + 1, m[p] * 2);
			p += 1 + m[p] * 2 + 1; // name, status
			object value = ReadValue(m, ref p);
			// The second argument, the parameter declaration, is skipped. Values keep the types
			// they were sent with and no output values come back, unlike sp_executesql on SQL
			// Server.
			if (index == 0)
				statement = (string)value;
			else if (index > 1)
				parameters.Add(new MySqlParameter(name, value));
		}
		Execute(statement, parameters);
	}

	// One parameter's TYPE_INFO and value: integers, floats, bits and character types.
	static object ReadValue(byte[] m, ref int p)
	{
		byte type = m[p++];
		switch (type)
		{
			case 0x26: // INTN
			case 0x6D: // FLTN
			case 0x68: // BITN
			{
				int length = m[p + 1];
				p += 2;
				byte[] v = Slice(m, ref p, length);
				if (length == 0)
					return DBNull.Value;
				if (type == 0x6D)
					return length == 4 ? (object)BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
				if (length == 8)
					return BitConverter.ToInt64(v, 0);
				return length == 4 ? BitConverter.ToInt32(v, 0) : length == 2 ? BitConverter.ToInt16(v, 0) : (int)v[0];
			}
			case 0xE7: // NVARCHAR
			case 0xEF: // NCHAR
			case 0xA7: // BIGVARCHAR
			case 0xAF: // BIGCHAR
			case 0x63: // NTEXT
			case 0x23: // TEXT
			{
				bool unicode = type == 0xE7 || type == 0xEF || type == 0x63;
				byte[] v;
				if (type == 0x63 || type == 0x23)
				{
					p += 4 + 5;
					int length = BitConverter.ToInt32(m, p);
					p += 4;
					v = length < 0 ? null : Slice(m, ref p, length);
				}
				else
				{
					int maxLength = BitConverter.ToUInt16(m, p);
					p += 2 + 5;
					v = maxLength == 0xFFFF ? ReadPlp(m, ref p) : ReadShortLength(m, ref p);
				}
				if (v == null)
					return DBNull.Value;
				return unicode ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
			}
			default:
				// Decimal, date, binary and other parameter types are not read, though SQL Server
				// accepts them.
				throw new NotSupportedException("Parameter type " + type + " is not supported by this stand-in.");
		}
	}

	static byte[] ReadShortLength(byte[] m, ref int p)
	{
		int length = BitConverter.ToUInt16(m, p);
		p += 2;
		return length == 0xFFFF ? null : Slice(m, ref p, length);
	}

	static byte[] ReadPlp(byte[] m, ref int p)
	{
		ulong total = BitConverter.ToUInt64(m, p);
		p += 8;
		if (total == ulong.MaxValue)
			return null;
		MemoryStream v = new MemoryStream();
		for (int length; (length = BitConverter.ToInt32(m, p)) != 0; )
		{
			p += 4;
			v.Write(Slice(m, ref p, length));
		}
		p += 4;
		return v.ToArray();
	}

	static byte[] Slice(byte[] m, ref int p, int length)
	{
		byte[] v = new byte[length];
		Array.Copy(m, p, v, 0, length);
		p += length;
		return v;
	}

	void TransactionManager(byte[] m)
	{
		int request = BitConverter.ToUInt16(m, HeadersLength(m));
		byte[] id = BitConverter.GetBytes(_tranId);
		try
		{
			// Only begin, commit and rollback act; other requests are answered DONE without
			// effect. Begin also ignores the requested isolation level and name, which SQL Server
			// applies.
			switch (request)
			{
				case 5: // begin
					_tran = _db.BeginTransaction();
					id = BitConverter.GetBytes(++_tranId);
					EnvChange(8, BVarByte(id), BVarByte(new byte[0]));
					break;
				case 7: // commit
					_tran.Commit();
					_tran = null;
					EnvChange(9, BVarByte(new byte[0]), BVarByte(id));
					break;
				case 8: // rollback
					_tran.Rollback();
					_tran = null;
					EnvChange(10, BVarByte(new byte[0]), BVarByte(id));
					break;
			}
			Done(0, 0);
		}
		catch (Exception ex)
		{
			Error(ex is MySqlException ? ((MySqlException)ex).Number : 3902, ex.Message);
			Done(DONE_ERROR, 0);
		}
	}

	// Runs the statements on MariaDB, in the open transaction, and writes every result set.
	void Execute(string sql, List<MySqlParameter> parameters)
	{
		try
		{
			using (MySqlCommand command = new MySqlCommand(sql, _db, _tran))
			{
				command.Parameters.AddRange(parameters.ToArray());
				int affected;
				using (MySqlDataReader reader = command.ExecuteReader())
				{
					do
					{
						if (reader.FieldCount > 0)
						{
							byte[] kinds = ColumnMetadata(reader);
							long rows = 0;
							for (; reader.Read(); rows++)
								Row(reader, kinds);
							Done(DONE_MORE | DONE_COUNT, rows);
						}
					}
					while (reader.NextResult());
					affected = reader.RecordsAffected;
				}
				Done(affected >= 0 ? DONE_COUNT : (byte)0, Math.Max(affected, 0));
			}
		}
		catch (Exception ex)
		{
			Error(ex is MySqlException ? ((MySqlException)ex).Number : 50000, ex.Message);
			Done(DONE_ERROR, 0);
		}
	}

	/// <summary>
	/// Column types collapse here: integers become int or bigint, float and decimal become float,
	/// and everything else, dates and binary included, becomes nvarchar(max) text, where SQL Server
	/// keeps each column's type.
	/// </summary>
	static byte Kind(Type type)
	{
		if (type == typeof(int) || type == typeof(short) || type == typeof(sbyte) || type == typeof(byte) || type == typeof(ushort))
			return 4;
		if (type == typeof(long) || type == typeof(uint) || type == typeof(ulong))
			return 8;
		if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
			return 0x6D;
		return 0xE7;
	}

	// Writes the columns' metadata and gives back each column's kind for its rows.
	byte[] ColumnMetadata(MySqlDataReader reader)
	{
		byte[] kinds = new byte[reader.FieldCount];
		_w.Write((byte)0x81);
		_w.Write((ushort)reader.FieldCount);
		for (int i = 0; i < reader.FieldCount; i++)
		{
			_w.Write(0);               // user type
			_w.Write((ushort)0x0001);  // nullable
			byte kind = kinds[i] = Kind(reader.GetFieldType(i));
			if (kind == 0xE7)
			{
				_w.Write((byte)0xE7);
				_w.Write((ushort)0xFFFF);
				_w.Write(Collation);
			}
			else
			{
				_w.Write(kind == 0x6D ? (byte)0x6D : (byte)0x26);
				_w.Write(kind == 0x6D ? (byte)8 : kind);
			}
			_w.Write(BVarChar(reader.GetName(i)));
		}
		return kinds;
	}

	void Row(MySqlDataReader reader, byte[] kinds)
	{
		_w.Write((byte)0xD1);
		for (int i = 0; i < reader.FieldCount; i++)
		{
			byte kind = kinds[i];
			bool isNull = reader.IsDBNull(i);
			if (kind == 0xE7)
			{
				if (isNull)
				{
					_w.Write(ulong.MaxValue);
					continue;
				}
				byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
				_w.Write((ulong)text.Length);
				if (text.Length > 0)
				{
					_w.Write(text.Length);
					_w.Write(text);
				}
				_w.Write(0);
			}
			else if (isNull)
				_w.Write((byte)0);
			else if (kind == 0x6D)
			{
				_w.Write((byte)8);
				_w.Write(Convert.ToDouble(reader.GetValue(i), CultureInfo.InvariantCulture));
			}
			else
			{
				_w.Write(kind);
				if (kind == 4)
					_w.Write(Convert.ToInt32(reader.GetValue(i)));
				else
					_w.Write(Convert.ToInt64(reader.GetValue(i)));
			}
		}
	}

	void EnvChange(byte type, byte[] newValue, byte[] oldValue)
	{
		_w.Write((byte)0xE3);
		_w.Write((ushort)(1 + newValue.Length + oldValue.Length));
		_w.Write(type);
		_w.Write(newValue);
		_w.Write(oldValue);
	}

	void Error(int number, string message)
	{
		byte[] server = BVarChar("localhost");
		_w.Write((byte)0xAA);
		_w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
		_w.Write(number);
		_w.Write((byte)1);   // state
		_w.Write((byte)16);  // class: an error the client raises
		_w.Write((ushort)message.Length);
		_w.Write(Encoding.Unicode.GetBytes(message));
		_w.Write(server);
		_w.Write((byte)0);   // procedure
		_w.Write(1);         // line
	}

	void Done(byte status, long count)
	{
		_w.Write((byte)0xFD);
		_w.Write((ushort)status);
		_w.Write((ushort)0);
		_w.Write(count);
	}

	static byte[] BVarChar(string s)
	{
		byte[] text = Encoding.Unicode.GetBytes(s);
		byte[] v = new byte[text.Length + 1];
		v[0] = (byte)s.Length;
		text.CopyTo(v, 1);
		return v;
	}

	static byte[] BVarByte(byte[] data)
	{
		byte[] v = new byte[data.Length + 1];
		v[0] = (byte)data.Length;
		data.CopyTo(v, 1);
		return v;
	}

	static int HeadersLength(byte[] m)
	{
		return BitConverter.ToInt32(m, 0);
	}

	static string Ucs2(byte[] m, int offset, int length)
	{
		return Encoding.Unicode.GetString(m, offset, length);
	}
}
