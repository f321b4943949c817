using UnityEngine;

/// <summary>
/// Instance is the object of type T in the scene (a subclass counts). It is looked up again
/// whenever none is held or the held one was destroyed, and is null when the scene has none.
/// </summary>
public class Singleton<T>:MonoBehaviour where T:MonoBehaviour{
	private static T instance;

	public static T Instance{
		get{
			// A destroyed object compares equal to null, so a scene change makes it look again.
			if(instance == null){
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Makes this object the one Instance answers.
	/// </summary>
	public void Register(){
		instance = this as T;
	}
}
