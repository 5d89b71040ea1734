/*
 * On Start, finds the child TextMesh, stores it statically and clears its text.
 */
using UnityEngine;
 
public class GameChatLog : MonoBehaviour
{
private static TextMesh m_TextMesh; 

void Start()
{ 
   m_TextMesh = GetComponentInChildren<TextMesh>();
   m_TextMesh.text = string.Empty;
}

void Update()
{
	
}
 
}
