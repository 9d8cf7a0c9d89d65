// Stand-in for SQL Server, which cannot be had here: a small TDS 7.4 listener on 127.0.0.1:1433 that
// hands each statement on to PostgreSQL through Npgsql, one PostgreSQL database for each database
// name that a client logs in to. It carries only the T-SQL that this project's code sends: [brackets],
// dbo., SELECT TOP n, '%' + @word + '%', LIKE without regard to case, CHARINDEX, and a batch that is
// a procedure name with arguments. A procedure is a PostgreSQL function: one that returns a single
// value under its own name gives the RETURNSTATUS; one that returns rows gives a result set.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

// Accepts each client connection on its own thread and gives it a Session, which reads whole TDS
// messages, answers the handshake and login packets itself, and turns each batch or remote
// procedure call into one Npgsql command whose rows and return value go back to the client as TDS
// tokens. The listener binds only the loopback address.
TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
while (true)
{
	TcpClient client = listener.AcceptTcpClient();
	new Thread(() => new Session(client).Run()).Start();
}

class Session(TcpClient client)
{
	const RegexOptions Ci = RegexOptions.IgnoreCase | RegexOptions.Singleline;
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
	readonly NetworkStream stream = client.GetStream();
	NpgsqlConnection? pg;

	public void Run()
	{
		try
		{
			while (true)
			{
				(byte type, byte[] data) = Receive();
				switch (type)
				{
					case 0x12: Prelogin(); break;
					case 0x10: Login(data); break;
					case 0x01: Batch(data); break;
					case 0x03: Rpc(data); break;
					case 0x06: Send(Done(0xFD, 0x20, 0, 0)); break;
				}
			}
		}
		catch (Exception e) when (e is IOException or EndOfStreamException)
		{
		}
		finally
		{
			pg?.Dispose();
			client.Dispose();
		}
	}

	(byte, byte[]) Receive()
	{
		MemoryStream message = new MemoryStream();
		byte[] header;
		do
		{
			header = new byte[8];
			stream.ReadExactly(header);
			byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
			stream.ReadExactly(body);
			message.Write(body);
		} while ((header[1] & 1) == 0);
		return (header[0], message.ToArray());
	}

	void Send(byte[] data)
	{
		int pos = 0;
		byte id = 1;
		do
		{
			int n = Math.Min(4088, data.Length - pos), len = n + 8;
			byte last = (byte)(pos + n == data.Length ? 1 : 0);
			stream.Write(new byte[] { 4, last, (byte)(len >> 8), (byte)len, 0, 0, id++, 0 });
			stream.Write(data, pos, n);
			pos += n;
		} while (pos < data.Length);
	}

	void Prelogin()
	{
		// VERSION, ENCRYPTION = NOT_SUP (no TLS follows), INSTOPT, MARS off.
		Send(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
			11, 0, 0, 0, 0, 0, 2, 0, 0 });
	}

	void Login(byte[] data)
	{
		// Only the database name is read from the login record; the user name and password are
		// never checked, so any credentials get in, unlike SQL Server, which refuses a login it
		// cannot authenticate.
		int ib = BitConverter.ToUInt16(data, 68), cch = BitConverter.ToUInt16(data, 70);
		string database = Encoding.Unicode.GetString(data, ib, cch * 2);
		BinaryWriter w = Writer(out MemoryStream ms);
		try
		{
			pg = new NpgsqlConnection("Host=/var/run/postgresql;Username=" + Environment.UserName + ";Database=" + database.ToLowerInvariant());
			pg.Open();
		}
		catch (Exception e)
		{
			Error(w, 4060, 14, "Cannot open database \"" + database + "\": " + e.Message);
			w.Write(Done(0xFD, 2, 0, 0));
			Send(ms.ToArray());
			return;
		}
		EnvChange(w, 1, BVarChar(database), BVarChar("master"));
		EnvChange(w, 7, [5, .. Collation], [0]);
		EnvChange(w, 4, BVarChar("4096"), BVarChar("4096"));
		byte[] name = BVarChar("SQL Server stand-in");
		w.Write((byte)0xAD);
		w.Write((ushort)(1 + 4 + name.Length + 4));
		w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
		w.Write(name);
		w.Write(new byte[] { 11, 0, 0, 0 });
		w.Write(Done(0xFD, 0, 0, 0));
		Send(ms.ToArray());
	}

	void Batch(byte[] data)
	{
		int skip = BitConverter.ToInt32(data, 0);
		Execute(Encoding.Unicode.GetString(data, skip, data.Length - skip), [], false);
	}

	void Rpc(byte[] data)
	{
		BinaryReader r = new BinaryReader(new MemoryStream(data));
		r.ReadBytes(r.ReadInt32() - 4);
		int nameLen = r.ReadUInt16();
		string? proc = nameLen == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
		if (proc == null && r.ReadUInt16() != 10)
			throw new IOException("only sp_executesql is carried");
		r.ReadUInt16();
		List<NpgsqlParameter> args = [];
		while (r.BaseStream.Position < r.BaseStream.Length)
		{
			string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
			r.ReadByte();
			args.Add(ReadParameter(r, name));
		}
		if (proc == null)
		{
			// sp_executesql: @stmt, @params (the declarations), then the values by name.
			string stmt = (string)args[0].Value!;
			Execute(stmt, args.Skip(2).ToList(), true);
		}
		else
			Execute(Unbracket(proc) + " " + string.Join(", ", args.Select(a => "@" + a.ParameterName)), args, true);
	}

	static NpgsqlParameter ReadParameter(BinaryReader r, string name)
	{
		NpgsqlParameter p = new NpgsqlParameter { ParameterName = name.TrimStart('@') };
		byte type = r.ReadByte();
		switch (type)
		{
			case 0x26: // INTN
			case 0x68: // BITN
			case 0x6D: // FLTN
				r.ReadByte();
				int len = r.ReadByte();
				byte[] v = r.ReadBytes(len);
				(p.NpgsqlDbType, p.Value) = (type, len) switch
				{
					(_, 0) => (type == 0x26 ? NpgsqlDbType.Integer : type == 0x68 ? NpgsqlDbType.Boolean : NpgsqlDbType.Double, (object)DBNull.Value),
					(0x68, _) => (NpgsqlDbType.Boolean, v[0] != 0),
					(0x6D, 4) => (NpgsqlDbType.Real, BitConverter.ToSingle(v)),
					(0x6D, _) => (NpgsqlDbType.Double, BitConverter.ToDouble(v)),
					(_, 8) => (NpgsqlDbType.Bigint, BitConverter.ToInt64(v)),
					(_, 4) => (NpgsqlDbType.Integer, BitConverter.ToInt32(v)),
					(_, 2) => (NpgsqlDbType.Smallint, BitConverter.ToInt16(v)),
					_ => (NpgsqlDbType.Smallint, (short)v[0]),
				};
				break;
			case 0xE7: // NVARCHAR
			case 0xEF: // NCHAR
			case 0xA7: // BIGVARCHAR
			case 0xAF: // BIGCHAR
				int max = r.ReadUInt16();
				r.ReadBytes(5);
				byte[]? bytes = max == 0xFFFF ? ReadPlp(r) : ReadShortLen(r);
				Encoding enc = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
				p.NpgsqlDbType = NpgsqlDbType.Text;
				p.Value = bytes == null ? DBNull.Value : enc.GetString(bytes);
				break;
			default:
				// Any other parameter type ends the whole connection, because Run closes the
				// session on an IOException, unlike SQL Server, which accepts such parameters.
				throw new IOException("parameter type 0x" + type.ToString("X2") + " is not carried");
		}
		return p;
	}

	static byte[]? ReadShortLen(BinaryReader r)
	{
		int len = r.ReadUInt16();
		return len == 0xFFFF ? null : r.ReadBytes(len);
	}

	static byte[]? ReadPlp(BinaryReader r)
	{
		if (r.ReadUInt64() == ulong.MaxValue)
			return null;
		MemoryStream ms = new MemoryStream();
		for (uint n; (n = r.ReadUInt32()) != 0;)
			ms.Write(r.ReadBytes((int)n));
		return ms.ToArray();
	}

	static string Unbracket(string sql)
	{
		return Regex.Replace(Regex.Replace(sql, @"\[(\w+)\]", "$1"), @"\bdbo\.", "", Ci);
	}

	/// <summary>Carries the T-SQL that the code sends to PostgreSQL; proc is the procedure that a
	/// batch calls, if it is one.</summary>
	static string Translate(string sql, out string? proc)
	{
		sql = Unbracket(sql);
		proc = null;
		Match call = Regex.Match(sql, @"^\s*(?:EXEC(?:UTE)?\s+)?(?!(?:SELECT|INSERT|UPDATE|DELETE|WITH)\b)(\w+)\s*(.*?)\s*;?\s*$", Ci);
		if (call.Success)
		{
			proc = call.Groups[1].Value;
			return "SELECT * FROM " + proc + "(" + call.Groups[2].Value + ")";
		}
		Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s", Ci);
		if (top.Success)
			sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
		sql = Regex.Replace(sql, @"'\s*\+", "' ||");
		sql = Regex.Replace(sql, @"\+\s*'", "|| '");
		sql = Regex.Replace(sql, @"\bLIKE\b", "ILIKE", Ci);
		return Regex.Replace(sql, @"\bCHARINDEX\s*\(([^,]+),((?:[^()]|\([^()]*\))+)\)", "strpos(lower($2) COLLATE \"default\", lower($1))", Ci);
	}

	void Execute(string text, List<NpgsqlParameter> args, bool rpc)
	{
		byte done = (byte)(rpc ? 0xFF : 0xFD);
		int status = 0;
		BinaryWriter w = Writer(out MemoryStream ms);
		try
		{
			using NpgsqlCommand cmd = new NpgsqlCommand(Translate(text, out string? proc), pg);
			cmd.Parameters.AddRange(args.ToArray());
			using NpgsqlDataReader rd = cmd.ExecuteReader();
			long? pending = null;
			do
			{
				if (rd.FieldCount == 0)
					continue;
				if (proc != null && rd.FieldCount == 1 && rd.GetName(0) == proc.ToLowerInvariant())
				{
					// A procedure's return value.
					if (rd.Read() && rd.GetDataTypeName(0) != "void" && !rd.IsDBNull(0))
						status = Convert.ToInt32(rd.GetValue(0));
					continue;
				}
				if (pending != null)
					w.Write(Done(done, 0x11, 0xC1, pending.Value));
				pending = Table(w, rd, text);
			} while (rd.NextResult());
			rd.Close();
			w.Write(pending != null ? Done(done, rpc ? 0x11 : 0x10, 0xC1, pending.Value)
				: Done(done, rpc ? 0x11 : 0x10, 0, Math.Max(rd.RecordsAffected, 0)));
		}
		catch (NpgsqlException e)
		{
			ms.SetLength(0);
			// Every PostgreSQL failure is reported as error 50000 with PostgreSQL's own message,
			// unlike SQL Server, which gives each error its own number and text.
			Error(w, 50000, 16, e.Message);
			w.Write(Done(rpc ? (byte)0xFE : (byte)0xFD, 2, 0, 0));
			Send(ms.ToArray());
			return;
		}
		if (rpc)
		{
			w.Write((byte)0x79);
			w.Write(status);
			w.Write(Done(0xFE, 0, 0, 0));
		}
		Send(ms.ToArray());
	}

	/// <summary>COLMETADATA and a ROW for each row; column names take the spelling of the query text.</summary>
	static long Table(BinaryWriter w, NpgsqlDataReader rd, string text)
	{
		Type[] types = new Type[rd.FieldCount];
		w.Write((byte)0x81);
		w.Write((ushort)rd.FieldCount);
		for (int i = 0; i < rd.FieldCount; i++)
		{
			types[i] = rd.GetFieldType(i);
			w.Write(0);
			w.Write((ushort)1);
			switch (Type.GetTypeCode(types[i]))
			{
				case TypeCode.Int16: case TypeCode.Int32: w.Write(new byte[] { 0x26, 4 }); break;
				case TypeCode.Int64: w.Write(new byte[] { 0x26, 8 }); break;
				case TypeCode.Boolean: w.Write(new byte[] { 0x68, 1 }); break;
				// Decimal columns go out as 8-byte floats and may lose precision, unlike SQL
				// Server, which sends decimal values exactly.
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: w.Write(new byte[] { 0x6D, 8 }); break;
				case TypeCode.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
				default: w.Write(new byte[] { 0xE7, 0xFF, 0xFF }); w.Write(Collation); break;
			}
			// PostgreSQL gives unquoted column names in lower case, so the name is taken from the
			// first case-insensitive match in the query text; SQL Server returns the name as the
			// table or alias spells it.
			Match spelled = Regex.Match(text, @"\b" + Regex.Escape(rd.GetName(i)) + @"\b", RegexOptions.IgnoreCase);
			w.Write(BVarChar(spelled.Success ? spelled.Value : rd.GetName(i)));
		}
		long rows = 0;
		for (; rd.Read(); rows++)
		{
			w.Write((byte)0xD1);
			for (int i = 0; i < rd.FieldCount; i++)
			{
				object v = rd.GetValue(i);
				bool isNull = v is DBNull;
				switch (Type.GetTypeCode(types[i]))
				{
					case TypeCode.Int16: case TypeCode.Int32:
						w.Write((byte)(isNull ? 0 : 4)); if (!isNull) w.Write(Convert.ToInt32(v)); break;
					case TypeCode.Int64:
						w.Write((byte)(isNull ? 0 : 8)); if (!isNull) w.Write(Convert.ToInt64(v)); break;
					case TypeCode.Boolean:
						w.Write((byte)(isNull ? 0 : 1)); if (!isNull) w.Write((bool)v); break;
					case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
						w.Write((byte)(isNull ? 0 : 8)); if (!isNull) w.Write(Convert.ToDouble(v)); break;
					case TypeCode.DateTime:
						w.Write((byte)(isNull ? 0 : 8));
						if (!isNull)
						{
							DateTime d = (DateTime)v;
							w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
							w.Write((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
						}
						break;
					default:
						if (isNull)
						{
							w.Write(ulong.MaxValue);
							break;
						}
						byte[] s = Encoding.Unicode.GetBytes(Convert.ToString(v)!);
						w.Write((ulong)s.Length);
						if (s.Length > 0)
						{
							w.Write(s.Length);
							w.Write(s);
						}
						w.Write(0);
						break;
				}
			}
		}
		return rows;
	}

	static BinaryWriter Writer(out MemoryStream ms)
	{
		ms = new MemoryStream();
		return new BinaryWriter(ms, Encoding.Unicode);
	}

	static byte[] BVarChar(string s)
	{
		return [(byte)s.Length, .. Encoding.Unicode.GetBytes(s)];
	}

	static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
	{
		w.Write((byte)0xE3);
		w.Write((ushort)(1 + newValue.Length + oldValue.Length));
		w.Write(type);
		w.Write(newValue);
		w.Write(oldValue);
	}

	static byte[] Done(byte token, int status, int curCmd, long count)
	{
		BinaryWriter w = Writer(out MemoryStream ms);
		w.Write(token);
		w.Write((ushort)status);
		w.Write((ushort)curCmd);
		w.Write(count);
		return ms.ToArray();
	}

	static void Error(BinaryWriter w, int number, byte severity, string message)
	{
		byte[] server = BVarChar("localhost");
		w.Write((byte)0xAA);
		w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
		w.Write(number);
		w.Write((byte)1);
		w.Write(severity);
		w.Write((ushort)message.Length);
		w.Write(Encoding.Unicode.GetBytes(message));
		w.Write(server);
		w.Write((byte)0);
		w.Write(1);
	}
}
