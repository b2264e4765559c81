/*
 * Thin generic layer over a SimpleSQL database in which each table is named after the row type's
 * ToString name. Awake stores the scene's SimpleSQLManager in a static field shared by every
 * DBManager, so it must run before any insert, load or save.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleSQL;

public class DBManager : MonoBehaviour
{
	protected static SimpleSQLManager m_pDatabase = null;
	
	protected void Awake()
	{
		m_pDatabase = FindObjectOfType<SimpleSQLManager>();
	}

	/// <summary>
	/// Adds one row with every column at its default to the table named after TABLE.
	/// </summary>
	protected void InsertDefault<TABLE>()
	{
		string strTypeName = typeof(TABLE).ToString();
		m_pDatabase.Execute("INSERT INTO " + strTypeName + " DEFAULT VALUES");
	}

	protected void Insert(object kData)
	{
		m_pDatabase.Insert(kData);
	}
	
	// check if exists, create new if not, return anyway
	public TABLE InsertOnce<TABLE>(string strKeyName, string strKeyValue, TABLE kObject) where TABLE : new()
	{
		// Looks up a row whose strKeyName column equals strKeyValue; an existing row is returned
		// and kObject is ignored, otherwise kObject is inserted and returned.
		TABLE kGotData = Load<TABLE> (strKeyName, strKeyValue);
		string strTypeName = typeof(TABLE).ToString();

		if(kGotData != null)
		{
			return kGotData;
		}

		// if !found (null), then insert new & return it
		else if (kGotData == null)
		{
			Insert(kObject);
			GameUtils.PrintProperties<TABLE>(kObject);
			return kObject;
		}

		Debug.LogError("InsertOnce FAILED");
		return default(TABLE);
	}

	protected void Save<DATA_TYPE>(DATA_TYPE kData)
	{
		m_pDatabase.UpdateTable(kData);
	}
	
	/// <summary>
	/// Returns the table's first row, or default (null for class rows) after logging an error when
	/// the table is empty.
	/// </summary>
	protected DATA_TYPE Load<DATA_TYPE>() where DATA_TYPE : new()
	{
    	string strTypeName = typeof(DATA_TYPE).ToString();
    	List<DATA_TYPE> kTableDataList = m_pDatabase.Query<DATA_TYPE>("SELECT * FROM " + strTypeName);
		if(kTableDataList.Count <= 0)
		{
			Debug.LogError("Table " + strTypeName + " not found in database!");
			return default(DATA_TYPE);
		}
    	return kTableDataList[0];
	}

	// READ
	protected DATA_TYPE Load<DATA_TYPE>(string strPrimaryKey, string strPrimaryKeyValue, string strWhat = "*") where DATA_TYPE : new()
	{
    	string strTypeName = typeof(DATA_TYPE).ToString();
    	// The key value is bound as a parameter, while the column name and selected columns go
    	// into the SQL text as given.
    	List<DATA_TYPE> kTableDataList = m_pDatabase.Query<DATA_TYPE>("SELECT " + strWhat + " FROM " + strTypeName + " WHERE " + strPrimaryKey + "=?", strPrimaryKeyValue);
    	if(kTableDataList.Count <= 0)
    	{
			return default(DATA_TYPE);
		}
    	return kTableDataList[0];
	}
	
	public void WaitForCommit()
	{

	}
	public void Commit()
	{
		
	}

	protected void ClearTable<TABLE>()
	{
		string strTypeName = typeof(TABLE).ToString();
		// Any failure of the delete, such as a missing table, is logged as a warning and
		// swallowed.
		try
		{
			m_pDatabase.Execute("DELETE FROM " + strTypeName);
		}
		catch
		{
			Debug.LogWarning("Table is not found!");
		}
	}
	
	// to destroy all of it!
	protected void DropTable<DATA_TYPE>() where DATA_TYPE : new()
	{
    	string strTypeName = typeof(DATA_TYPE).ToString();
		// Load returns default for an empty table, so a table with no rows is left in place.
		var kData = Load<DATA_TYPE>();
		if(kData == null)
		{
			return;
		}
    	m_pDatabase.Execute("DROP TABLE " + strTypeName);
	}

	void OnApplicationPause(bool bPaused)
	{
		Commit();
	}
	void OnApplicationQuit()
	{
		Debug.Log("DBManager - OnApplicationQuit - saving data");
		Commit();
	}
}
