/*
 * Holds one level's data for an artifact: a text value, three numeric values, and an upgrade piece
 * count with a cost per piece.
 */
using UnityEngine;

public class ArtifactLevelValues
{
	public string StringValue;
    public float Value1;
    public float Value2;
    public float Value3;

	public int UpgradePieces;
	public int CostPerPiece;
	
    /// <summary>
    /// Copies each argument into its matching field, with no checks.
    /// </summary>
    public ArtifactLevelValues(string strValue, float fOne, float fTwo, float fThree, int iUpgradePieces, int iCostPerPiece )
    {
        //use passed values
		StringValue = strValue;
        Value1 = fOne;
        Value2 = fTwo;
        Value3 = fThree;
		
		UpgradePieces = iUpgradePieces;
		CostPerPiece = iCostPerPiece;
    }
}
