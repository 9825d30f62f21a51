// Stand-ins for the store, ad, video, social and lighting plug-ins, which are not on this machine:
// only the members the game calls. Outside services are not reached; each call prints what the
// service would show. Billing answers every purchase unpaid; only a test's own call can approve one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
	public object data;
}

/// <summary>Listeners by event name, with or without the event.</summary>
public class EventDispatcher : MonoBehaviour
{
	Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener(string eventName, Action listener)
	{
		Add(eventName, listener);
	}

	public void addEventListener(string eventName, Action<CEvent> listener)
	{
		Add(eventName, listener);
	}

	public void removeEventListener(string eventName, Action listener)
	{
		Remove(eventName, listener);
	}

	public void removeEventListener(string eventName, Action<CEvent> listener)
	{
		Remove(eventName, listener);
	}

	public void clearEvents()
	{
		listeners.Clear();
	}

	public void dispatch(string eventName, object data = null)
	{
		if (!listeners.TryGetValue(eventName, out List<Delegate> list))
			return;
		var e = new CEvent { data = data };
		foreach (Delegate d in list.ToArray())
		{
			if (d is Action a)
				a();
			else
				((Action<CEvent>)d)(e);
		}
	}

	void Add(string eventName, Delegate listener)
	{
		if (!listeners.ContainsKey(eventName))
			listeners[eventName] = new List<Delegate>();
		listeners[eventName].Add(listener);
	}

	void Remove(string eventName, Delegate listener)
	{
		if (listeners.TryGetValue(eventName, out List<Delegate> list))
			list.Remove(listener);
	}
}

/// <summary>A plug-in's manager object, made on first use, and again after a new scene.</summary>
public class Singleton<T> : EventDispatcher where T : Singleton<T>, new()
{
	static T current;

	public static T instance
	{
		get
		{
			if (!current)
				current = new GameObject(typeof(T).Name).AddComponent<T>();
			return current;
		}
	}
}

public class Light2D : MonoBehaviour
{
	public Color LightColor;
}

public class Everyplay : Singleton<Everyplay>
{
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	public static event Action<bool> ReadyForRecording;

	bool recording;
	Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static bool IsRecording()
	{
		return instance.recording;
	}

	public static void StartRecording()
	{
		instance.recording = true;
		Debug.Log("[Everyplay] recording started");
		RecordingStarted?.Invoke();
	}

	public static void StopRecording()
	{
		instance.recording = false;
		Debug.Log("[Everyplay] recording stopped");
		RecordingStopped?.Invoke();
	}

	public static void SetMetadata(string key, object value)
	{
		instance.metadata[key] = value;
		Debug.Log("[Everyplay] metadata " + key + " = " + value);
	}

	public static void Show()
	{
		Debug.Log("[Everyplay] community shown");
	}

	public static void PlayLastRecording()
	{
		Debug.Log("[Everyplay] playing the last recording");
	}

	public static void ShowSharingModal()
	{
		Debug.Log("[Everyplay] sharing dialog shown");
	}
}

public class AdMobBanner : MonoBehaviour
{
	public void ShowBanner()
	{
		Debug.Log("[AdMob] banner shown");
	}

	public void HideBanner()
	{
		Debug.Log("[AdMob] banner hidden");
	}
}

public class AdMobBannerInterstitial : MonoBehaviour
{
	public void ShowBanner()
	{
		Debug.Log("[AdMob] interstitial shown");
	}
}

/// <summary>Tells the phone's own ad control to show or collapse.</summary>
public static class Interop
{
	public static event Action DisplayAdControl;
	public static event Action CollapsedAdControl;

	public static void RaiseDisplayAdControl()
	{
		DisplayAdControl?.Invoke();
	}

	public static void RaiseCollapsedAdControl()
	{
		CollapsedAdControl?.Invoke();
	}
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	public void connect()
	{
		Debug.Log("[Google Play] connected");
	}
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	public void submitScore(string leaderboardId, int score)
	{
		Debug.Log("[Google Play] score " + score + " sent to " + leaderboardId);
	}

	public void reportAchievement(string achievementId)
	{
		Debug.Log("[Google Play] achievement " + achievementId);
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Debug.Log("[share " + packageNamePattern + "] " + message + " (screenshot " + texture.width + "x" + texture.height + ")");
	}
}

public class BillingPurchase
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public int response;
	public string message;
	public BillingPurchase purchase;
}

public class AndroidInventory
{
	internal List<string> purchased = new List<string>();

	public bool IsProductPurchased(string SKU)
	{
		return purchased.Contains(SKU);
	}
}

/// <summary>Google Play billing: setup and product details succeed; purchases are unpaid.</summary>
public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
	public AndroidInventory inventory = new AndroidInventory();
	/// <summary>Set by a test alone: the next purchase is paid.</summary>
	public bool approveNextPurchase;
	List<string> products = new List<string>();

	public void addProduct(string SKU)
	{
		products.Add(SKU);
	}

	public void loadStore(string base64EncodedPublicKey)
	{
		dispatch("on_billing_setup_finished", new BillingResult { isSuccess = true, message = "Setup successful." });
	}

	public void retrieveProducDetails()
	{
		dispatch("on_retrieve_produc_finished", new BillingResult { isSuccess = true, message = products.Count + " products." });
	}

	public void purchase(string SKU)
	{
		var result = new BillingResult { purchase = new BillingPurchase { SKU = SKU } };
		if (approveNextPurchase)
		{
			approveNextPurchase = false;
			inventory.purchased.Add(SKU);
			result.isSuccess = true;
			result.message = "Purchased.";
		}
		else
		{
			result.response = 1;
			result.message = "Not paid.";
		}
		dispatch("on_product_purchased", result);
	}
}

public class AchievementTemplate
{
	public string id;
	public float progress;
}

/// <summary>Game Center: achievement progress kept in memory.</summary>
public class GameCenterManager : Singleton<GameCenterManager>
{
	Dictionary<string, float> progress = new Dictionary<string, float>();

	public static EventDispatcher dispatcher { get { return instance; } }

	public static void init()
	{
		Debug.Log("[Game Center] started");
	}

	public static float getAchievementProgress(string id)
	{
		return instance.progress.TryGetValue(id, out float p) ? p : 0;
	}

	public static void submitAchievement(float percent, string achievementId, bool isCompleteNotification)
	{
		instance.progress[achievementId] = percent;
		instance.dispatch("game_center_achievement_progress", new AchievementTemplate { id = achievementId, progress = percent });
	}
}

public class IOSNotificationController : Singleton<IOSNotificationController>
{
	public void ShowNotificationBanner(string title, string messageText)
	{
		Debug.Log("[banner] " + title + " " + messageText);
	}
}

public class IOSStoreKitResponse
{
	public string productIdentifier;
}

public enum WP8PurchaseProductType
{
	Durable
}

public class WP8ProductTemplate
{
	public string Name;
	public WP8PurchaseProductType Type;
	public bool isPurchased;
}

public class WP8PurchseResponce
{
	public string productId;
	public bool IsSuccses;
}

public class WP8InAppPurchasesManager : Singleton<WP8InAppPurchasesManager>
{
	public List<WP8ProductTemplate> products = new List<WP8ProductTemplate>();
}

namespace Prime31.WinPhoneStore
{
	public class ListingInformation
	{
	}
}
