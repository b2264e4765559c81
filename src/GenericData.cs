/*
 * One SimpleSQL row: a string value stored under a string primary key.
 */
using UnityEngine;
using SimpleSQL;

public class GenericData 
{
	[PrimaryKey]
	public string GenericDataID { get; set; }
	public string GenericDataValue { get; set; }

	public GenericData()
	{


	}
}
