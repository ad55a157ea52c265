/*
 * Attribute with fields for a cached Texture2D, the last drawn Rect and an expiry. The sample
 * component applies it to a Texture and to a string field.
 */
using UnityEngine;


public class PreviewTextureAttribute : PropertyAttribute{

	public  Texture2D       cached;
	public  Rect            lastPosition = new Rect(0, 0, 0, 0);
	public long expire = 6000000000;

	public PreviewTextureAttribute(){
	}
	public PreviewTextureAttribute(int expire){
		// Scales by 1000 × 10000: 80 becomes 800,000,000. At that scale the default 6,000,000,000
		// matches an argument of 600.
		this.expire = expire * 1000L * 10000;
	}
}

public class PreviewTextureExample : MonoBehaviour
{
	[PreviewTextureAttribute]
	public Texture hoge;
	[PreviewTextureAttribute(80)]
	public string textureURL = "https://www.hogehoge.com/image.png";
}
