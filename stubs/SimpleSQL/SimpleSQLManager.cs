/* Replacement for SimpleSQL's SimpleSQLManager (an Asset Store plugin built on sqlite-net): the calls
 * the game makes, passed on to sqlite-net's SQLiteConnection. The database is a file under
 * Application.persistentDataPath, opened on first use; as with SimpleSQL, its tables are expected
 * to exist already. Tables are named after the row type and columns are its public properties.
 * UpdateTable finds the row by SimpleSQL's own [PrimaryKey], which sqlite-net does not know.
 * (sqlite-net-pcl starts its native SQLite itself: its Batteries_V2.Init is internal and is run by
 * SQLiteConnection's static constructor.) */
using System.Collections.Generic;
using System.IO;
using System.Text;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
	public class SimpleSQLManager : MonoBehaviour
	{
		// file name of the working database inside Application.persistentDataPath
		public string databaseFile = "SimpleSQL.db";

		private SQLiteConnection m_kConnection = null;

		public bool IsInTransaction
		{
			get { return m_kConnection != null && m_kConnection.IsInTransaction; }
		}

		public int Execute(string strQuery, params object[] aArgs)
		{
			return Connection.Execute(strQuery, aArgs);
		}

		public List<T> Query<T>(string strQuery, params object[] aArgs) where T : new()
		{
			return Connection.Query<T>(strQuery, aArgs);
		}

		public int Insert(object kData)
		{
			return Connection.Insert(kData);
		}

		// UPDATE <table> SET <every other column> = ? WHERE <[PrimaryKey] column> = ?
		public int UpdateTable(object kData)
		{
			TableMapping kMap = Connection.GetMapping(kData.GetType());
			TableMapping.Column kKey = null;
			List<object> kArgs = new List<object>();
			StringBuilder kSets = new StringBuilder();
			foreach (TableMapping.Column kCol in kMap.Columns)
			{
				if (kCol.PropertyInfo != null && kCol.PropertyInfo.IsDefined(typeof(PrimaryKeyAttribute), true))
				{
					kKey = kCol;
					continue;
				}
				if (kSets.Length > 0)
				{
					kSets.Append(", ");
				}
				kSets.Append("\"" + kCol.Name + "\" = ?");
				kArgs.Add(kCol.GetValue(kData));
			}
			if (kKey == null)
			{
				throw new System.NotSupportedException("Cannot update " + kMap.TableName + ": it has no [PrimaryKey]");
			}
			if (kArgs.Count == 0)
			{
				return 0;
			}
			kArgs.Add(kKey.GetValue(kData));
			return Connection.Execute("UPDATE \"" + kMap.TableName + "\" SET " + kSets + " WHERE \"" + kKey.Name + "\" = ?", kArgs.ToArray());
		}

		public void Dispose()
		{
			if (m_kConnection != null)
			{
				m_kConnection.Dispose();
				m_kConnection = null;
			}
		}

		private SQLiteConnection Connection
		{
			get
			{
				if (m_kConnection == null)
				{
					Directory.CreateDirectory(Application.persistentDataPath);
					m_kConnection = new SQLiteConnection(Path.Combine(Application.persistentDataPath, databaseFile));
				}
				return m_kConnection;
			}
		}

		private void OnDestroy()
		{
			Dispose();
		}
	}
}
