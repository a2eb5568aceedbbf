using UnityEngine;
using UnityEngine.Events;

public class Entity : MonoBehaviour
{
    /// <summary>
    /// Stores this entity's properties. Could either be components or custom class instances.
    /// </summary>
    public MonoDictionary properties { get; } = new MonoDictionary();

    public UnityEvent onInitializeCompleteEvent;
    public UnityEventEntity onDestroy;

    private bool _isInitialized = false;

    private void Awake()
    {
        this.Initialize();
    }

    /// <summary>
    /// Initializes this entity before anything can be done to it.
    /// This will populate this entity's properties from this gameObject.
    /// </summary>
    public void Initialize()
    {
        // Repeat calls do nothing, so properties are never added twice.
        if (_isInitialized)
            return;

        this.PopulateFromGameObject(this.gameObject);

        _isInitialized = true;

        this.onInitializeCompleteEvent?.Invoke();
    }

    private void PopulateFromGameObject(GameObject rootObject)
    {
        // Includes this object's components and its active children's; GetComponentsInChildren
        // skips inactive children by default.
        Component[] components = rootObject.GetComponentsInChildren<Component>();
        foreach (Component component in components)
        {
            this.properties.AddOrCreateValue(component.GetType(), component);
            // Each component is also registered under every interface it implements.
            foreach (var t in component.GetType().GetInterfaces())
                this.properties.AddOrCreateValue(t, component);
            // Exact type match only; subclasses of EntityTag aren't tag registered.
            if (component.GetType() == typeof(EntityTag))
            {
                this.properties.AddValuesThroughTag((EntityTag)component);
            }
        }
    }

    private void OnDestroy()
    {
        onDestroy?.Invoke(this);
    }
}
