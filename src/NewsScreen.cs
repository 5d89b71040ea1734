/*
 * Starts one web request on Start and, once its progress reaches 1, logs the response text on
 * every frame.
 */
using UnityEngine;




public class NewsScreen : MonoBehaviour
{
    private WWW mWWW;
    
    void Start()
    {
        mWWW = new WWW( "http://localhost:49787/DaldaTec/DataRequest.aspx?act=GetXML&numRows=5" );
    }

    // Update is called once per frame
    void Update()
    {
        if ( mWWW.progress == 1f )
        { 
            Debug.Log( mWWW.text );
        }
    }
}
