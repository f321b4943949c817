using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager:Singleton<IAPManager>{
    private StoreListener storeListener;

    public StoreListener StoreListener{
        get{return this.storeListener;}
    }

	/// <summary>
	/// Built in Awake so the store listener exists before any other script's Start reads it.
	/// </summary>
	void Awake(){
		//Siempre empezamos el programa con el IAP actualizado
		this.storeListener = new StoreListener();

        DontDestroyOnLoad(this.gameObject);
	}
}
