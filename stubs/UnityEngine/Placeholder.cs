// Stands in for the Unity engine (UnityEngine assembly): see README.
namespace UnityEngine { }
