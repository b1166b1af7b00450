// Stand-in for the NGUI interface kit's widgets: a widget is its position and a label its text; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Vector3 worldCenter => transform.position;
}

public class UILabel : UIWidget {
	public string text;
}
