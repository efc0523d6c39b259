/*
 * Opens the link string through Application.OpenURL whenever urlLinkOrWeb is invoked.
 */
using UnityEngine;

public class URL : MonoBehaviour {
public string link;
	
	public void urlLinkOrWeb(){
		Application.OpenURL (link);
		}
}
