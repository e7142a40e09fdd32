/*
 * Marks a build spot. Awake records the helper defaultPosition into defaultPos, destroys that
 * helper, and derives depth from height. OnPressed points TowerOption at this spot and raises
 * PressEvent only if UIManager opens the popup.
 */
using UnityEngine;

public class TowerPointController : MonoBehaviour {
	
	public Unit.BaseTower myTower;
	
	public Transform defaultPosition;
    public Vector3 defaultPos;
	
	public SpriteRenderer myRenderer;
	
	[HideInInspector]
	public Transform myTransform;

    public delegate void TowerPointDelegate(TowerPointController t);
    public static event TowerPointDelegate PressEvent;

	void Awake() {		
		myTransform = transform;
        defaultPos = defaultPosition.position;
        Destroy(defaultPosition.gameObject);

        Vector3 zVec = myTransform.position;
        // Sets z to y divided by ten, so y 5 gives z 0.5 and depth ordering follows height.
        zVec.z = zVec.y / 10.0f;
        myTransform.position = zVec;

		myRenderer = GetComponent<SpriteRenderer>();
	}
	
	//IMPLEMENT UI
	public void OnPressed() {
        TowerOption.Instance.tpc = this;
        if(Gameplay.UIManager.Instance.TryOpenUI(TowerOption.Instance))
        	if (PressEvent != null) PressEvent(this);
    }

    void OnDestroy()
    {
        // Destroying any single point clears the static event for every subscriber.
        PressEvent = null;
    }
}
