/*
 * Inspector attribute holding a button width, 20 unless another value is passed.
 */
using UnityEngine;

public class FolderPathAttribute : PropertyAttribute{

	public int m_ButtonWidth;
	public FolderPathAttribute(int wid=20){
		m_ButtonWidth = wid;
	}
}
