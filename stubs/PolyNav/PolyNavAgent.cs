// Stand-in for PolyNav 2D's PolyNavAgent: with no navigation map to plan around, the agent moves its object in a
// straight line to the destination at maxSpeed, one step each frame, and raises OnDestinationReached on arrival.
// Every destination is valid and the path has no corners, so OnDestinationInvalid and OnNavigationPointReached
// are never raised.
using System;
using UnityEngine;

public class PolyNavAgent : MonoBehaviour
{
    public float maxSpeed = 3.5f;

    public event Action OnNavigationStarted;
    public event Action OnDestinationReached;
    public event Action OnDestinationInvalid;
    public event Action<Vector2> OnNavigationPointReached;

    Vector2? destination;

    // the point the agent heads for: its destination, or where it stands when it has none
    public Vector2 nextPoint => destination ?? (Vector2)transform.position;

    public bool SetDestination(Vector2 goal)
    {
        destination = goal;
        OnNavigationStarted?.Invoke();
        return true;
    }

    public void Stop()
    {
        destination = null;
    }

    void Update()
    {
        if (destination == null)
            return;
        Vector3 position = transform.position;
        Vector3 goal = new Vector3(destination.Value.x, destination.Value.y, position.z);
        transform.position = Vector3.MoveTowards(position, goal, maxSpeed * Time.deltaTime);
        if (transform.position == goal)
        {
            destination = null;
            OnDestinationReached?.Invoke();
        }
    }
}
