using System.Collections;
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Tools;
using Mimenia.SDK.GUI;

[System.Serializable]
public class OfferType {
	public string Name;
	public int LevelStart;
	public bool OnlyOnce;
	public bool CheckCurrency;
	public int CurrencyMinValue;
	public int CurrencyMaxValue;
	public bool CheckExp;
	public int ExpValue;
	public int offerTime = 60 * 60;
	public long Cooldown = 12 * 60 * 60;
	public bool isShown { get; set; }
	public const string bundleIdentifier = ".com.mimenia.newyeartale";

	public  OfferType() {}

	public OfferType(JsonObject data) {
		Update (data);
	}

	public bool CheckOffer() {
		if (CheckCurrency) {
			virtualGood bundle = GetBundle();
			if (bundle.id == Player.Current.Items.Coins.id) {
				if (Player.Current.Items.Coins.Count < CurrencyMinValue || Player.Current.Items.Coins.Count > CurrencyMaxValue)
					return false;
			}
			if (bundle.id == Player.Current.Items.Gems.id) {
				if (Player.Current.Items.Gems.Count < CurrencyMinValue || Player.Current.Items.Gems.Count > CurrencyMaxValue)
					return false;
			}
		}
		if (CheckExp) {
			if (Player.Current.Items.Experience.Count < ExpValue)
				return false;
		}
		if (OnlyOnce && isShown && Player.Current.SpecialOfferData.NextTime > Clocks.time) {
			return false;
		}
		return true;
	}

	public virtualGood GetBundle() { return BankAssets.getBundle (Name + bundleIdentifier); }

	public void Update(JsonObject data) {
		Name = JSONHelper.Get<string> (data, "name", null);
		if(data.ContainsKey("level"))
			LevelStart = JSONHelper.Get<int> (data, "level", 0);
		else
			LevelStart = 7;
		if (data.ContainsKey ("time"))
			offerTime = JSONHelper.Get<int> (data, "time");
		else
			offerTime = 60 * 60;
	}

	public string Tag { get { virtualGood bundle = GetBundle (); if (bundle != null) return bundle.tag; return "null"; } }
}

public class SpecialOfferData : PlayerStored {

	public const string NameShort = "sp_o";
	public const string NameFull = "SpecialOfferData";
	[System.NonSerialized] public long NextTime = -1;
	[SerializeField] public OfferType[] offers;

	static bool active = false;

	int exExp;
	float dt = 0f;
	double lastNetLoad;
	Coroutine timer;
	public OfferType Offer { get; set;}
	public override string GetNameShort() { return NameShort; }
	public override string GetNameFull() { return NameFull; }
	void Awake() {
		Player.OnLevelUp += LevelUp;
	}
	void OnDestroy() { Player.OnLevelUp -= LevelUp; }

	void Start () {
		LoadNetOffers ();
		UIMainInterface.MainInterface.RefreshOfferButton (false);
	}

	void LoadNetOffers() {
		#if UNITY_EDITOR || !UNITY_WEBGL
		if (Clocks.time == 0 || Clocks.time - lastNetLoad > 100) {
			lastNetLoad = Clocks.time;
		} else return;
		#endif
	}

	public OfferType GetOffer(string pName) {
		foreach (OfferType o in offers)
			if (o.Name == pName)
				return o;
		return null;
	}

	public void LevelUp(Player player) {
		if(active) {
			return;
		}
		OfferType newOffer = CheckGroup();

		if (newOffer !=null && Offer != newOffer) {
			NextTime = -1;
			Offer = newOffer;
			if (!Offer.CheckOffer ()) {
				Player.Current.Items.ItemUpdatedEventEnd += Items_ItemUpdatedEventEnd;
			} else
				StartOffer ();
			this.StopCoroutine(ref timer);
			timer = StartCoroutine(UpdateTime ());
		}
	}

	IEnumerator UpdateTime() {
		WaitForSeconds second = new WaitForSeconds(1f);
		while (true) {
			yield return second;
			if (NextTime > 0) {
				if (NextTime < Clocks.time) {
					if (active) {
						StopOffer ();
						OfferType newOffer = CheckGroup ();
						if (newOffer != null && newOffer != Offer) {
							Offer = newOffer;
							NextTime = -1;
							if (!Offer.CheckOffer ()) {
								Player.Current.Items.ItemUpdatedEventEnd += Items_ItemUpdatedEventEnd;
							} else
								StartOffer ();
						}
					} else {
						if (Offer.CheckOffer ()) {
							StartOffer ();
						}
						yield break;
					} 
				} else {
					if (active) {
						long lost = NextTime - Clocks.time;
						if (lost < 0)
							lost = 0;
						UIMainInterface.MainInterface.UpdateOfferTime (lost);
					}
				}
			}
		}
	}

    private void Items_ItemUpdatedEventEnd (int pId, int pCount, GameObject _object, DisplayType _type, bool _isFirstTime)
    {
        if (NextTime < Clocks.time && !active && Offer.CheckOffer()) {
            Player.Current.Items.ItemUpdatedEventEnd -= Items_ItemUpdatedEventEnd;
            StartOffer();
            this.StopCoroutine(ref timer);
            timer = StartCoroutine(UpdateTime());
        }
    }

	public void StopOffer() {
		active = false;
		NextTime = Clocks.time + Offer.Cooldown;
		UIMainInterface.MainInterface.RefreshOfferButton (false);
		GUIManager.Instance.GetWindow<UISuperOfferInterface> ().Close ();
	}

	void StartOffer(long thru = 0) {
		if (Offer == null) 
			return;
		active = true;
		if (thru > 0) {
			NextTime = thru;
		} else {
			NextTime = Clocks.time + Offer.offerTime;
		}
		UIMainInterface.MainInterface.RefreshOfferButton (true);
		if (!Offer.isShown) {
			GUIManager.Instance.CallTimeout (() => {

				UIMainInterface.MainInterface.WaitCloseWindows (() => {
					ShowOffer ();
				});
			}, 5f);
		}
		Offer.isShown = true;
	}

	OfferType CheckGroup () {
		OfferType newOffer = null;
		if (newOffer == null) {
			for (int i = 0; i < offers.Length; i++) {
				if (Player.Current.level < offers [i].LevelStart)
					continue;
				if (newOffer == null || (offers [i].OnlyOnce && !offers [i].isShown && offers [i].LevelStart >= newOffer.LevelStart) || (newOffer.isShown && !active && offers [i].LevelStart >= newOffer.LevelStart))
					newOffer = offers [i];
			}
			if (newOffer != null) {
				virtualGood virt = newOffer.GetBundle ();
				if (virt == null)
					newOffer = null;
			}
		}
		return newOffer;
	}

	public void OnLoaded() {
		if (!Player.IsCurrent())
			return;
		Offer = CheckGroup ();

		if (active && NextTime > Clocks.time && Offer !=null && Clocks.time + Offer.offerTime >= NextTime) {
			StartOffer (NextTime);
		}

		this.StopCoroutine(ref timer);
		timer = StartCoroutine (UpdateTime ());
	}

	public void ShowOffer() {
		if (Player.Active.IsCurrent() && NextTime > Clocks.time && Offer != null) {
			UISuperOfferInterface.Instance.Show (Offer.GetBundle());
		}
	}

	public override JsonObject Serialize() {
		JsonObject _data = new JsonObject ();
		_data.Add ("NextTime", NextTime);
		_data.Add ("isActive", active);
		foreach (OfferType type in offers) {
			if(type.isShown)
				_data.Add (type.Name, true);
		}
		return _data;
	}

	public override void Deserialize(JsonObject _data) {
		if (!Player.Active.IsCurrent())
			return;

		active = JSONHelper.Get<bool> (_data, "isActive");
		NextTime = JSONHelper.Get<long> (_data, "NextTime");
		foreach (OfferType type in offers) {
			type.isShown = JSONHelper.Get<bool> (_data, type.Name);
		}
		OnLoaded ();
	}
}
