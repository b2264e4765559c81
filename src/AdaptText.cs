/*
 * Switches a UITextField between two font sizes depending on text length. Awake records the
 * field's starting size. Every frame, Update picks WantedSize when the text is longer than
 * CharCount, and the recorded size otherwise.
 */
using UnityEngine;

public class AdaptText : MonoBehaviour 
{
	/************************************************************************/
	/* PUBLIC                                                               */
	/************************************************************************/
	// if the label has more characters than this one, it will change the size
	public int CharCount = 0;
	
	// all labels have a default size, this is the one you changed to in Unity 
	// when importing the bitmap font. This one will serve as the reference
	// to go back to when the #CharCount is not reached
	public int WantedSize = 0;
	
	/************************************************************************/
	/* PRIVATE                                                              */
	/************************************************************************/
	private int defaultSize;
	private UITextField textfield;

	/************************************************************************/
	/* METHODS                                                              */
	/************************************************************************/
	
	private void Awake()
	{
		textfield = GetComponent<UITextField>();
		defaultSize = textfield.size;
	}

	private void Update()
	{
		// Example: with CharCount 10, an 11-character text uses WantedSize, while a 10-character
		// text keeps defaultSize.
		int currentSize = textfield.text.Length > CharCount ? WantedSize : defaultSize;
		// ApplyParameters runs only when the size actually changes, not every frame.
		if (currentSize != textfield.size)
		{
			textfield.size = currentSize;
			textfield.ApplyParameters();
		}
	}
}
