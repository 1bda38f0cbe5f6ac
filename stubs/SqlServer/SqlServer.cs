// A stand-in SQL Server for the tests and the example, not a database: it listens on 127.0.0.1
// (port from the first argument, default 14330), speaks just the TDS that System.Data.SqlClient
// sends for the data layer's calls, and does the work of the ten procedures in
// database/SybeNexDB.sql on two tables held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SybeNex.Stubs
{
	public class SqlServer
	{
		#region Class Specific Data Members
		static readonly byte[] Collation = { 0x7F, 0x00, 0xD0, 0x00, 0x34 };
		static readonly byte[] Prelogin = { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x10, 0x00, 0x03, 0xE8, 0x00, 0x00, 0x02 };
		// Each column as name:type, the type 'v' varchar with its size, 'i' int or 'b' bit
		static readonly string[] GroupColumns = { "UserGroupID:i", "Name:v50", "Active:b" };
		static readonly string[] UserColumns = { "UserName:v20", "Password:v50", "Email:v50", "UserGroup:i", "Active:b" };
		static Encoding enc;

		List<object[]> groups = new List<object[]>();
		List<object[]> users = new List<object[]>();
		int iNextGroupID = 1;
		#endregion

		static SqlServer()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			enc = Encoding.GetEncoding(1252);
		}

		public static void Main(string[] args)
		{
			int iPort = args.Length > 0 ? int.Parse(args[0]) : 14330;
			new SqlServer().Start(iPort);
			Console.WriteLine("Stand-in SQL Server listening on 127.0.0.1:" + iPort);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Listens on 127.0.0.1 and serves each connection on its own thread
		/// </summary>
		public void Start(int port)
		{
			TcpListener oListener = new TcpListener(IPAddress.Loopback, port);
			oListener.Start();
			new Thread(() =>
			{
				while(true)
				{
					TcpClient oClient = oListener.AcceptTcpClient();
					new Thread(() => Serve(oClient)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		#region Class Specific Private Functions
		/// <summary>
		/// Reads each message, packet by packet up to the end-of-message bit, and answers it
		/// </summary>
		void Serve(TcpClient client)
		{
			using(client)
			using(NetworkStream oStream = client.GetStream())
			{
				try
				{
					byte[] header = new byte[8];
					while(true)
					{
						MemoryStream oMessage = new MemoryStream();
						do
						{
							oStream.ReadExactly(header);
							byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
							oStream.ReadExactly(data);
							oMessage.Write(data);
						}
						while((header[1] & 0x01) == 0);
						Send(oStream, Answer(header[0], oMessage.ToArray()));
					}
				}
				catch(EndOfStreamException) {}
				catch(IOException) {}
			}
		}

		byte[] Answer(byte type, byte[] message)
		{
			MemoryStream oOut = new MemoryStream();
			BinaryWriter w = new BinaryWriter(oOut);
			// Any login (0x10) is acknowledged without checking the user name or password, unlike
			// SQL Server, which refuses a login it cannot authenticate. Any message other than
			// prelogin, login or RPC, including a SQL batch, gets only a DONE token and runs
			// nothing, whereas SQL Server would run the batch.
			if(type == 0x12)
				w.Write(Prelogin);
			else if(type == 0x10)
			{
				w.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
				w.Write(Collation);
				w.Write((byte)0);
				MemoryStream oAck = new MemoryStream();
				BinaryWriter a = new BinaryWriter(oAck);
				a.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
				BVarChar(a, "SybeNex stand-in");
				a.Write(new byte[] { 0x10, 0x00, 0x03, 0xE8 });
				Token(w, 0xAD, oAck.ToArray());
				Done(w, 0xFD, 0, 0);
			}
			else if(type == 0x03)
				Rpc(message, w);
			else
				Done(w, 0xFD, type == 0x06 ? 0x20 : 0, 0);
			return oOut.ToArray();
		}

		/// <summary>
		/// Writes a reply as packets of at most 4096 bytes
		/// </summary>
		static void Send(Stream stream, byte[] data)
		{
			for(int i = 0; i < data.Length; i += 4088)
			{
				int iCount = Math.Min(4088, data.Length - i);
				stream.Write(new byte[] { 0x04, (byte)(i + iCount == data.Length ? 1 : 0), (byte)((iCount + 8) >> 8), (byte)(iCount + 8), 0, 0, 1, 0 });
				stream.Write(data, i, iCount);
			}
		}

		/// <summary>
		/// Reads an RPC request: the procedure's name, then each parameter's name and value
		/// </summary>
		void Rpc(byte[] message, BinaryWriter w)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(message));
			r.ReadBytes(r.ReadInt32() - 4);
			string sProc = Encoding.Unicode.GetString(r.ReadBytes(r.ReadUInt16() * 2));
			r.ReadUInt16();
			List<string> names = new List<string>();
			Dictionary<string, object> values = new Dictionary<string, object>();
			while(r.BaseStream.Position < message.Length)
			{
				string sName = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
				names.Add(sName);
				r.ReadByte();
				if(r.ReadByte() == 0xA7)
				{
					r.ReadBytes(7);
					int iLength = r.ReadUInt16();
					values[sName] = iLength == 0xFFFF ? null : enc.GetString(r.ReadBytes(iLength));
				}
				else
				{
					r.ReadByte();
					int iLength = r.ReadByte();
					values[sName] = iLength == 0 ? null : (object)(iLength == 1 ? r.ReadByte() : r.ReadInt32());
				}
			}
			lock(this)
				Run(sProc, values, names, w);
		}

		/// <summary>
		/// Does one procedure's work on the tables, as database/SybeNexDB.sql does
		/// </summary>
		void Run(string proc, Dictionary<string, object> values, List<string> names, BinaryWriter w)
		{
			bool bGroup = proc.StartsWith("USP_UserGroup");
			List<object[]> rows = bGroup ? groups : users;
			string[] columns = bGroup ? GroupColumns : UserColumns;
			object oKey = values.GetValueOrDefault(bGroup ? "@UserGroupID" : "@UserName");
			List<object[]> found = rows.Where(row => Equals(row[0], oKey)).ToList();
			switch(proc.StartsWith("USP_User") ? proc.Substring(bGroup ? 13 : 8) : "")
			{
				case "Insert":
					if(found.Count > 0)
					{
						Error(w, 2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key in object 'dbo.User'. The duplicate key value is (" + oKey + ").", proc);
						return;
					}
					if(bGroup)
						oKey = iNextGroupID++;
					rows.Add(Row(columns, oKey, values));
					if(bGroup)
					{
						w.Write((byte)0xAC);
						w.Write((ushort)names.IndexOf("@UserGroupID"));
						BVarChar(w, "@UserGroupID");
						w.Write((byte)1);
						w.Write(0);
						w.Write((ushort)1);
						TypeInfo(w, "@UserGroupID:v100");
						Value(w, "@UserGroupID:v100", oKey.ToString());
					}
					Done(w, 0xFE, 0x10, 1);
					return;
				case "Get":
					ResultSet(w, columns, found);
					return;
				case "GetAll":
					ResultSet(w, columns, rows);
					return;
				case "Update":
					foreach(object[] row in found)
						rows[rows.IndexOf(row)] = Row(columns, oKey, values);
					Done(w, 0xFE, 0x10, found.Count);
					return;
				case "Delete":
					rows.RemoveAll(found.Contains);
					Done(w, 0xFE, 0x10, found.Count);
					return;
			}
			Error(w, 2812, "Could not find stored procedure '" + proc + "'.", proc);
		}

		/// <summary>
		/// Makes a row from the key and the parameters named after the other columns; a parameter
		/// not sent is NULL
		/// </summary>
		static object[] Row(string[] columns, object key, Dictionary<string, object> values)
		{
			object[] row = new object[columns.Length];
			row[0] = key;
			for(int i = 1; i < columns.Length; i++)
			{
				object oValue = values.GetValueOrDefault("@" + columns[i].Split(':')[0]);
				row[i] = oValue != null && columns[i].EndsWith(":b") ? Convert.ToInt32(oValue) != 0 : oValue;
			}
			return row;
		}

		static void ResultSet(BinaryWriter w, string[] columns, List<object[]> rows)
		{
			w.Write((byte)0x81);
			w.Write((ushort)columns.Length);
			foreach(string sColumn in columns)
			{
				w.Write(0);
				w.Write((ushort)1);
				TypeInfo(w, sColumn);
				BVarChar(w, sColumn.Split(':')[0]);
			}
			foreach(object[] row in rows)
			{
				w.Write((byte)0xD1);
				for(int i = 0; i < columns.Length; i++)
					Value(w, columns[i], row[i]);
			}
			Done(w, 0xFE, 0, 0);
		}

		static void TypeInfo(BinaryWriter w, string column)
		{
			string sType = column.Split(':')[1];
			if(sType[0] == 'v')
			{
				w.Write((byte)0xA7);
				w.Write(ushort.Parse(sType.Substring(1)));
				w.Write(Collation);
			}
			else
				w.Write(sType == "i" ? new byte[] { 0x26, 0x04 } : new byte[] { 0x68, 0x01 });
		}

		static void Value(BinaryWriter w, string column, object value)
		{
			char cType = column.Split(':')[1][0];
			if(cType == 'v')
			{
				byte[] bytes = value == null ? null : enc.GetBytes((string)value);
				w.Write((ushort)(bytes == null ? 0xFFFF : bytes.Length));
				if(bytes != null)
					w.Write(bytes);
			}
			else if(value == null)
				w.Write((byte)0);
			else if(cType == 'i')
			{
				w.Write((byte)4);
				w.Write((int)value);
			}
			else
			{
				w.Write((byte)1);
				w.Write((bool)value);
			}
		}

		static void Error(BinaryWriter w, int number, string message, string proc)
		{
			MemoryStream oError = new MemoryStream();
			BinaryWriter e = new BinaryWriter(oError);
			e.Write(number);
			e.Write((byte)1);
			e.Write((byte)16);
			e.Write((ushort)message.Length);
			e.Write(Encoding.Unicode.GetBytes(message));
			BVarChar(e, "SybeNex stand-in");
			BVarChar(e, proc);
			e.Write(1);
			Token(w, 0xAA, oError.ToArray());
			Done(w, 0xFE, 0x02, 0);
		}

		static void Token(BinaryWriter w, byte token, byte[] body)
		{
			w.Write(token);
			w.Write((ushort)body.Length);
			w.Write(body);
		}

		static void Done(BinaryWriter w, byte token, int status, long count)
		{
			w.Write(token);
			w.Write((ushort)status);
			w.Write((ushort)(status == 0x10 ? 0xC5 : 0));
			w.Write(count);
		}

		static void BVarChar(BinaryWriter w, string text)
		{
			w.Write((byte)text.Length);
			w.Write(Encoding.Unicode.GetBytes(text));
		}
		#endregion
	}
}
