using UnityEngine;

public class ErrorMessageDialog : MonoBehaviour
{
    public Clickable3DObject m_ButtonOk;
    public TextMesh m_Caption;
	
	void Awake()
    {
        // Registered once in Awake, so the handler works even though the dialog is hidden and
        // shown many times.
        m_ButtonOk.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonOk_OnMousePressed);
    }

    //The only thing worth doing with this dialog thus far is to alert the user of a network error
    public void Show(string errorMessage)
    {
        // The object is activated before the text is set; while it is inactive, Awake has not run
        // yet.
        gameObject.SetActiveRecursively(true);
        m_Caption.text = errorMessage;
    }

    void m_ButtonOk_OnMousePressed(object sender)
    {
        gameObject.SetActiveRecursively(false);
    }

    // Update is called once per frame
	void Update ()
    {
	
	}
}
