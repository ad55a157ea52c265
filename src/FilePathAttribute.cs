/*
 * Inspector attribute holding a button width, 20 unless another value is passed.
 */
using UnityEngine;

public class FilePathAttribute : PropertyAttribute{

	public int m_ButtonWidth;
	public FilePathAttribute(int wid=20){
		m_ButtonWidth = wid;
	}
}
