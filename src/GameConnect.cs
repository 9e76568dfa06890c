/*
 * Wraps the games API in static methods that each return an RSG promise. Online, a method starts a
 * coroutine on the shared instance `i`. The coroutine sends a WWW GET or POST and parses the JSON
 * reply into the promised type. When `GlobalConfig.offline` is set, most methods instead parse a
 * bundled JSON resource and resolve before returning. An empty reply body counts as a failure: the
 * error is tracked, the NO_CONNECTION popup is shown, and after 5 seconds a fresh coroutine is
 * started with the same arguments and the same promise. Level calls read the level number from
 * `CurrentLevelModel.i`, so a level must be current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RSG;

public class GameConnect : MonoBehaviour {

	/// <summary>
	/// Every static method starts its coroutine on this instance, so it must be set before the
	/// first request. The static constructor makes sure of that.
	/// </summary>
	public static GameConnect i;

	//
	// AUTO CREATE THIS OBJECT - NO SCENE SETUP NEEDED
	//
	static GameConnect() {
		// Runs once, before the first use of any static member. Unity calls Awake during
		// AddComponent on an active object, so `i` is already assigned when this constructor
		// finishes.
		var go = new GameObject();
		go.name = "~GameConnect";
		go.AddComponent<GameConnect>();
	}

	//
	// THE OBJECT IS ALREADY CREATED BY THE STATIC CONSTRUCTOR
	//
	public static void Create() {
	}

	void Awake() {
		// The first instance is kept across scene loads. Any later instance destroys its whole
		// GameObject, not just the component, so only one coroutine host exists.
		if (i == null) {
			DontDestroyOnLoad(gameObject);
			i = this;
		} else if (i != this) {
			Destroy(gameObject);
		}
	}

	/** SEASONS **/
	IEnumerator GetSeasonsReq(Promise<SeasonsList> promise, int from, int to) {
		// With from=1 and to=10 this builds ".../seasons/1/10".
		string url = GlobalConfig.gamesApiUrl + "/seasons/" + from + "/" + to;
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			// Retrying starts a new coroutine that carries the same promise, and `yield break`
			// ends this one. Retries repeat every 5 seconds with no limit, and the popup stays up
			// until a reply arrives.
			i.StartCoroutine(i.GetSeasonsReq(promise, from, to));
			yield break;
		}
		// Closes the popup that an earlier failed attempt of any request may have opened.
		Nav.HidePopup(Popups.NO_CONNECTION);
		SeasonsList sn = Utils.FromJson<SeasonsList>(www.text);
		promise.Resolve(sn);
	}

	public static Promise<SeasonsList> GetSeasons(int from, int to) {
		Promise<SeasonsList> promise = new Promise<SeasonsList>();
		// The offline branch resolves the promise before returning it. Handlers attached
		// afterwards still receive the value.
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.GetSeasonsReq(promise, from, to));
		} else {
			// The offline fixture is chosen by team bundle only; `from` and `to` are ignored here.
			string seasonsjson = Utils.LoadResourceJsonfile("Offline/" + GlobalConfig.teamBundle + "/seasons");
			SeasonsList sn = Utils.FromJson<SeasonsList>(seasonsjson);
			promise.Resolve(sn);
		}
		return promise;
	}


	/** GAME START **/
	IEnumerator StartGameReq(Promise<UserModel> promise) {
		string url = GlobalConfig.gamesApiUrl + "/start";
		// A POST with no form data; the server decides what starting a game does.
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.StartGameReq(promise));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		UserModel user = Utils.FromJson<UserModel>(www.text);
		promise.Resolve(user);
	}

	public static Promise<UserModel> StartGame() {
		Promise<UserModel> promise = new Promise<UserModel>();
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.StartGameReq(promise));
		} else {
			// A fixed offline fixture stands in for the server's user reply.
			string userjson = Utils.LoadResourceJsonfile("Offline/gamestart");
			UserModel model = Utils.FromJson<UserModel>(userjson);
			promise.Resolve(model);
		}
		return promise;
	}


	/** GAME END **/
	IEnumerator EndGameReq(Promise<UserModel> promise) {
		string url = GlobalConfig.gamesApiUrl + "/end";
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.EndGameReq(promise));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		UserModel user = Utils.FromJson<UserModel>(www.text);
		promise.Resolve(user);
	}

	public static Promise<UserModel> EndGame() {
		Promise<UserModel> promise = new Promise<UserModel>();
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.EndGameReq(promise));
		} else {
			string userjson = Utils.LoadResourceJsonfile("Offline/gameend");
			UserModel model = Utils.FromJson<UserModel>(userjson);
			promise.Resolve(model);
		}
		return promise;
	}

	/** LEVELS **/
	IEnumerator GetLevelsReq(Promise<LevelsList> promise, int from, int to) {
		string url = GlobalConfig.gamesApiUrl + "/levels/" + from + "/" + to;
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.GetLevelsReq(promise, from, to));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		LevelsList levels = Utils.FromJson<LevelsList>(www.text);
		promise.Resolve(levels);
	}

	public static Promise<LevelsList> GetLevels(int from, int to) {
		// Clamps the lower bound, so `GetLevels(-3, 10)` requests ".../levels/1/10". `to` is
		// passed through unchanged, and the offline path ignores both values.
		if (from < 1) {from = 1;}
		Promise<LevelsList> promise = new Promise<LevelsList>();
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.GetLevelsReq(promise, from, to));
		} else {
			string listjson = Utils.LoadResourceJsonfile("Offline/levels");
			LevelsList levels = Utils.FromJson<LevelsList>(listjson);
			promise.Resolve(levels);
		}
		return promise;
	}


	/** LEVEL **/
	IEnumerator GetLevelReq(Promise<LevelModel> promise, string map, int lvl) {
		// A null map leaves the path segment out. Level 5 gives ".../level/5", while map "m" gives
		// ".../level/m/5".
		string mapUrl = string.Empty;
		if (map != null) {
			mapUrl = "/" + map;
		}
		string url = GlobalConfig.gamesApiUrl + "/level" + mapUrl + "/" + lvl;
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.GetLevelReq(promise, map, lvl));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		LevelModel level = Utils.FromJson<LevelModel>(www.text);
		promise.Resolve(level);
	}

	public static Promise<LevelModel> GetLevel(int level) {
		// Delegates with a null map, so the URL has no map segment.
		return GetLevel(null, level);
	}

	public static Promise<LevelModel> GetLevel(string map, int level) {
		Promise<LevelModel> promise = new Promise<LevelModel>(); 
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.GetLevelReq(promise, map, level));
		} else {
			string leveljson = Utils.LoadResourceJsonfile("Offline/level");
			LevelModel model = Utils.FromJson<LevelModel>(leveljson);
			promise.Resolve(model);
		}
		return promise;
	}

	/** UPDATE LEVEL **/
	IEnumerator UpdateLevelReq(Promise<LevelModel> promise, LevelModel level) {
		// Makes no request. It yields a single frame and then resolves with the very object passed
		// in.
		yield return true;
		promise.Resolve(level);
	}

	public static Promise<LevelModel> UpdateLevel(LevelModel level) {
		Promise<LevelModel> promise = new Promise<LevelModel>();
		// Has no offline branch; in both modes the promise resolves one frame later through the
		// coroutine.
		i.StartCoroutine(i.UpdateLevelReq(promise, level));
		return promise;
	}



	/** LEVEL START **/
	IEnumerator StartLevelReq(Promise<LevelInteractionModel> promise) {
		// The level number is read when each attempt starts, so a retry uses whatever level is
		// current at that time.
		string url = GlobalConfig.gamesApiUrl + "/level/" + CurrentLevelModel.i.level.number + "/start";
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.StartLevelReq(promise));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		LevelInteractionModel level = Utils.FromJson<LevelInteractionModel>(www.text);
		promise.Resolve(level);
	}

	public static Promise<LevelInteractionModel> StartLevel() {
		Promise<LevelInteractionModel> promise = new Promise<LevelInteractionModel>();
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.StartLevelReq(promise));
		} else {
			string leveljson = Utils.LoadResourceJsonfile("Offline/levelstart");
			LevelInteractionModel model = Utils.FromJson<LevelInteractionModel>(leveljson);
			promise.Resolve(model);
		}
		return promise;
	}


	/** LEVEL END **/
	IEnumerator EndLevelReq(Promise<LevelInteractionModel> promise) {
		string url = GlobalConfig.gamesApiUrl + "/level/" + CurrentLevelModel.i.level.number + "/end";
		// The form is rebuilt on every attempt. A retry sends the level's values as they are at
		// retry time, including a fresh `TimeUsed()`. The result is sent as its lower-cased name.
		Hashtable data = new Hashtable();
		data.Add("result", CurrentLevelModel.i.result.ToString().ToLower());
		data.Add("moves", CurrentLevelModel.i.movesUsed);
		data.Add("faults", CurrentLevelModel.i.faults);
		data.Add("collectibles", CurrentLevelModel.i.chipsCollected);
		data.Add("time", CurrentLevelModel.i.TimeUsed().ToString());
		WWW www = Utils.wwwPost(url, data);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			// Unlike the other calls, the error event also carries the posted form data.
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error, data));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.EndLevelReq(promise));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		LevelInteractionModel level = Utils.FromJson<LevelInteractionModel>(www.text);
		// The outcome is initialised before resolving, so handlers see it ready. The offline path
		// does the same.
		level.level.levelOutcome.Init();
		promise.Resolve(level);
		// The sync comes after `Resolve`. Because RSG runs attached handlers inside `Resolve`,
		// those handlers run before the user context is synced.
		UserCtx.Sync(level.user);
	}

	public static Promise<LevelInteractionModel> EndLevel() {
		Promise<LevelInteractionModel> promise = new Promise<LevelInteractionModel>();
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.EndLevelReq(promise));
		} else {
			string leveljson = Utils.LoadResourceJsonfile("Offline/levelend");
			LevelInteractionModel model = Utils.FromJson<LevelInteractionModel>(leveljson);
			model.level.levelOutcome.Init();
			promise.Resolve(model);
		}
		return promise;
	}


	/** TOGGLE EXTENDER **/
	static void LevelInteractionProc(LevelInteractionModel res) {
		// Shared by the extender and collect calls. It loads the server's result into
		// `UserModel.i`, then rebinds `UserCtxHolder` so bound views pick up the change.
		UserModel.i.LoadLevelInteraction(res);
		UserCtxHolder.Rebind();
	}

	IEnumerator BuyExtenderReq(Promise<LevelInteractionModel> promise, string type, int idx) {
		// For level 3, type "a" and caller index 0, this becomes ".../level/3/extenders/a/1/buy",
		// because `BuyExtender` adds one.
		string url = GlobalConfig.gamesApiUrl + "/level/" + CurrentLevelModel.i.level.number + "/extenders/" + type + "/" + idx + "/buy";
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.BuyExtenderReq(promise, type, idx));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		LevelInteractionModel res = Utils.FromJson<LevelInteractionModel>(www.text);

		// The server state is applied before the purchase result is checked, so a refused purchase
		// still updates the user model.
		LevelInteractionProc(res);

		// Any value other than exactly "success" rejects with "OUT_OF_CHIPS". The user sync below
		// runs in either case.
		if (res.purchaseResult == "success") {
			promise.Resolve(res);
		} else {
			promise.Reject(new System.Exception("OUT_OF_CHIPS"));
		}
		UserCtx.Sync(res.user);
	}

	public static Promise<LevelInteractionModel> BuyExtender(string type, int idx) {
		Promise<LevelInteractionModel> promise = new Promise<LevelInteractionModel>();
		if (!GlobalConfig.offline) {
			// Callers pass a zero-based index and the server path takes it plus one. The offline
			// fixture ignores both type and index.
			i.StartCoroutine(i.BuyExtenderReq(promise, type, idx + 1));
		} else {
			string leveljson = Utils.LoadResourceJsonfile("Offline/buyextender");
			LevelInteractionModel res = Utils.FromJson<LevelInteractionModel>(leveljson);
			LevelInteractionProc(res);
			promise.Resolve(res);
		}
		return promise;
	}


	/** SHOP ITEMS **/
	IEnumerator GetShopItemsReq(Promise<List<ShopItemModel>> promise) {
		string url = GlobalConfig.gamesApiUrl + "/shop/items";
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.GetShopItemsReq(promise));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		List<ShopItemModel> items = Utils.FromJson<List<ShopItemModel>>(www.text);

		// Only the online path derives the percentages; offline items keep whatever values their
		// JSON holds.
		EnhanceShopItems(items);
		promise.Resolve(items);
	}

	/// <summary>
	/// Ranks every item against the smallest-quantity item. With fractional arithmetic, a baseline
	/// of 100 for 1.0 has a price rate of 0.01 and a quantity rate of 100. An item of 500 for 4.0
	/// has rates of 0.008 and 125, giving salePct 20 and bonusPct 25.
	/// </summary>
	private void EnhanceShopItems(List<ShopItemModel> items) {
		// 1. sort by ascending quantity
		items.Sort(delegate(ShopItemModel item1, ShopItemModel item2) {return (int)item1.quantity - (int)item2.quantity;});

		// 2. retrieve first item
		var baseLineItem = items[0];
		// `items[0]` requires a non-empty list, and a baseline price or quantity of zero makes
		// these rates divide by zero.
		var baseLinePrcRate = baseLineItem.priceUsd / baseLineItem.quantity;
		var baseLineQtyRate = baseLineItem.quantity / baseLineItem.priceUsd;

		// 3. compute sale and bonus percentages for all other items
		items.ForEach(delegate(ShopItemModel item) {
			// The baseline is matched by productId, so the baseline and any item sharing its id
			// keep their existing percentages.
			if (item.productId != baseLineItem.productId) {
				var currentPrcRate = item.priceUsd / item.quantity;
				var currentQtyRate = item.quantity / item.priceUsd;
				// The `(int)` cast truncates toward zero. For example, 19.9 becomes 19, and a
				// worse deal gives a negative value.
				item.salePct = (int)((baseLinePrcRate - currentPrcRate) / baseLinePrcRate * 100f);
				item.bonusPct = (int)((currentQtyRate - baseLineQtyRate) / baseLineQtyRate * 100f);
			}
		});
	}

	public static Promise<List<ShopItemModel>> GetShopItems() {
		Promise<List<ShopItemModel>> promise = new Promise<List<ShopItemModel>>();
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.GetShopItemsReq(promise));
		} else {
			string itemsjson = Utils.LoadResourceJsonfile("Offline/shopitems");
			List<ShopItemModel> items = Utils.FromJson<List<ShopItemModel>>(itemsjson);
			promise.Resolve(items);
		}
		return promise;
	}


	/** SHOP ITEM BUY **/
	IEnumerator BuyItemReq(Promise<UserModel> promise, ShopItemModel item, PurchaseReceiptModel receipt) {
		string url = GlobalConfig.gamesApiUrl + "/shop/item/" + item.productId + "/buy";
		// The purchase receipt is posted as the request body.
		WWW www = Utils.wwwPost(url, receipt);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.BuyItemReq(promise, item, receipt));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		UserModel user = Utils.FromJson<UserModel>(www.text);
		promise.Resolve(user);
		// The user context is synced after handlers have run on the resolved user.
		UserCtx.Sync(user);
	}

	public static Promise<UserModel> BuyItem(ShopItemModel item, PurchaseReceiptModel receipt) {
		Promise<UserModel> promise = new Promise<UserModel>();
		if (!GlobalConfig.offline) {
			i.StartCoroutine(i.BuyItemReq(promise, item, receipt));
		} else {
			string userjson = Utils.LoadResourceJsonfile("Offline/buyitem");
			UserModel user = Utils.FromJson<UserModel>(userjson);
			promise.Resolve(user);
		}
		return promise;
	}


	/** COLLECT ITEM **/
	IEnumerator CollectItemsReq(Promise<LevelInteractionModel> promise, List<CollectibleModel> items) {
		string url = GlobalConfig.gamesApiUrl + "/level/" + CurrentLevelModel.i.level.number + "/collectibles/collect";
		// The whole list is posted in one request; `CollectItem` wraps a single item in a
		// one-element list.
		WWW www = Utils.wwwPost(url, items);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.CollectItemsReq(promise, items));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		// From here on, the calls reject on exceptions instead of letting them escape the
		// coroutine. Parse or processing errors become a plain `Exception` with no message.
		try {
			LevelInteractionModel res = Utils.FromJson<LevelInteractionModel>(www.text);
			LevelInteractionProc(res);
			promise.Resolve(res);
			UserCtx.Sync(res.user);
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
	}

	public static Promise<LevelInteractionModel> CollectItem(CollectibleModel item) {
		// A convenience overload that routes through the batch call.
		return CollectItems(new List<CollectibleModel>{item});
	}

	public static Promise<LevelInteractionModel> CollectItems(List<CollectibleModel> items) {
		Promise<LevelInteractionModel> promise = new Promise<LevelInteractionModel>();
		// Catches synchronous errors only, such as a failing offline parse or fixture processing.
		// Errors inside the coroutine are handled there.
		try {
			if (!GlobalConfig.offline) {
				i.StartCoroutine(i.CollectItemsReq(promise, items));
			} else {
				string collectjson = Utils.LoadResourceJsonfile("Offline/collect");
				LevelInteractionModel res = Utils.FromJson<LevelInteractionModel>(collectjson);
				LevelInteractionProc(res);
				promise.Resolve(res);
			}
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
		return promise;
	}

	/** GET TUTORIAL **/
	IEnumerator GetTutorialReq(Promise<TutorialModel> promise, TutorialModel tutorial) {
		// The same path as `LogTutorialReq`; here a GET fetches the tutorial, while that method
		// POSTs to it.
		string url = GlobalConfig.gamesApiUrl + "/tutorial/" + tutorial.tutorialId;
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.GetTutorialReq(promise, tutorial));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		try {
			TutorialModel res = Utils.FromJson<TutorialModel>(www.text);
			promise.Resolve(res);
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
	}

	public static Promise<TutorialModel> GetTutorial(TutorialModel tutorial) {
		Promise<TutorialModel> promise = new Promise<TutorialModel>();
		try {
			// There is no offline branch. When offline, nothing resolves or rejects this promise.
			if (!GlobalConfig.offline) {
				i.StartCoroutine(i.GetTutorialReq(promise, tutorial));
			}
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
		return promise;
	}

	/** LOG TUTORIAL **/
	IEnumerator LogTutorialReq(Promise<TutorialModel> promise, TutorialModel tutorial) {
		// Uses the same URL as `GetTutorialReq`, but as a POST with no body.
		string url = GlobalConfig.gamesApiUrl + "/tutorial/" + tutorial.tutorialId;
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.LogTutorialReq(promise, tutorial));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		try {
			TutorialModel res = Utils.FromJson<TutorialModel>(www.text);
			promise.Resolve(res);
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
	}

	public static Promise<TutorialModel> LogTutorial(TutorialModel tutorial) {
		Promise<TutorialModel> promise = new Promise<TutorialModel>();
		try {
			// As with `GetTutorial`, when offline the returned promise stays pending.
			if (!GlobalConfig.offline) {
				i.StartCoroutine(i.LogTutorialReq(promise, tutorial));
			}
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
		return promise;
	}


	IEnumerator GetLeaderBoardReq(Promise<List<LeaderBoardItemModel>> promise, int level) {
		// Takes the level number as an argument instead of reading the current level, so any
		// level's board can be fetched.
		string url = GlobalConfig.gamesApiUrl + "/level/" + level + "/leaderboard";
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.GetLeaderBoardReq(promise, level));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		try {
			List<LeaderBoardItemModel> res = Utils.FromJson<List<LeaderBoardItemModel>>(www.text);
			promise.Resolve(res);
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
	}

	public static Promise<List<LeaderBoardItemModel>> GetLeaderBoard(int level) {
		Promise<List<LeaderBoardItemModel>> promise = new Promise<List<LeaderBoardItemModel>>();
		try {
			// Offline, this promise is never settled.
			if (!GlobalConfig.offline) {
				i.StartCoroutine(i.GetLeaderBoardReq(promise, level));
			}
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
		return promise;
	}


	IEnumerator GetPlayersReq(Promise<List<PlayerModel>> promise, bool cache) {
		string url = GlobalConfig.gamesApiUrl + "/players";
		// When `cache` is true, the request goes to ".../players/cache" instead of ".../players".
		if (cache) {
			url += "/cache";
		}
		WWW www = Utils.wwwGet(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
			Nav.ShowPopup(Popups.NO_CONNECTION, false, true);
			yield return new WaitForSeconds(5f);
			i.StartCoroutine(i.GetPlayersReq(promise, cache));
			yield break;
		}
		Nav.HidePopup(Popups.NO_CONNECTION);
		try {
			List<PlayerModel> res = Utils.FromJson<List<PlayerModel>>(www.text);
			promise.Resolve(res);
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
	}

	public static Promise<List<PlayerModel>> GetPlayers(bool cache) {
		Promise<List<PlayerModel>> promise = new Promise<List<PlayerModel>>();
		try {
			if (!GlobalConfig.offline) {
				// Offline, this promise is never settled.
				i.StartCoroutine(i.GetPlayersReq(promise, cache));
			}
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
		return promise;
	}



	IEnumerator TrainPlayerReq(Promise<TrainingResponse> promise, int playerId) {
		string url = GlobalConfig.gamesApiUrl + "/player/" + playerId + "/training/start";
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			// no retry: let train player continue to show modal
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
		}
		// An empty body still reaches this parse. Whether the caller sees a resolve or a reject
		// depends on what `Utils.FromJson` does with empty text. No popup is shown.
		try {
			TrainingResponse res = Utils.FromJson<TrainingResponse>(www.text);
			promise.Resolve(res);
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
	}

	public static Promise<TrainingResponse> TrainPlayer(int playerId) {
		Promise<TrainingResponse> promise = new Promise<TrainingResponse>();
		try {
			if (!GlobalConfig.offline) {
				// Offline, this promise is never settled.
				i.StartCoroutine(i.TrainPlayerReq(promise, playerId));
			}
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
		return promise;
	}

	IEnumerator FinishTrainingPlayerReq(Promise<TrainingResponse> promise, int playerId, bool finishNow) {
		string url = GlobalConfig.gamesApiUrl + "/player/" + playerId + "/training/finish";
		// When `finishNow` is false, the path ends in ".../training/finished"; when it is true,
		// the path ends in ".../training/finish".
		if (!finishNow) {
			url +="ed";
		}
		WWW www = Utils.wwwPost(url);
		yield return www;
		Utils.PrintWWW(www);
		if (www.text == string.Empty) {
			// no retry: let train player continue to show modal
			Coola.TrackEvent(new ErrorEvent(ErrorType.bad_server_response, url, www.error));
		}
		// As in `TrainPlayerReq`, a failed request is parsed anyway, and any parse exception
		// becomes a rejection.
		try {
			TrainingResponse res = Utils.FromJson<TrainingResponse>(www.text);
			promise.Resolve(res);
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
	}

	public static Promise<TrainingResponse> FinishTrainingPlayer(int playerId, bool finishNow) {
		Promise<TrainingResponse> promise = new Promise<TrainingResponse>();
		try {
			if (!GlobalConfig.offline) {
				// Offline, this promise is never settled.
				i.StartCoroutine(i.FinishTrainingPlayerReq(promise, playerId, finishNow));
			}
		} catch (System.Exception) {
			promise.Reject(new System.Exception());
		}
		return promise;
	}
}
