// The namespace of the project's shared plugins (Interactable/InteractableObject.cs imports it);
// nothing in it is used.
namespace CommonPlugins
{
}
