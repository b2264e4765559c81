/* Replacement for SimpleSQL's [PrimaryKey]: marks the property that identifies a row, which
 * SimpleSQLManager.UpdateTable uses in its WHERE clause. */
using System;

namespace SimpleSQL
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute
	{
	}
}
