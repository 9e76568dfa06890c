/*
 * Defines analytics events as small objects: each subclass constructor sets an event name, a
 * category and a props dictionary of attributes. Some subclasses also set onTrack, a callback that
 * sends the same attributes to Fabric Answers through Coola.AnswersDict. Events are built and
 * handed to Coola.TrackEvent, as WinPopupController.RetryLevel does with RetryLevelEvent. Most
 * values are read at construction from the model passed in or from the static CurrentLevelModel.i,
 * so an event captures state at the moment it is created. Numeric values are multiplied by 1f so
 * that integer sources are stored as floats.
 */
using System;
using System.Collections.Generic;

public class CoolaEvent
{
	/// <summary>
	/// Attribute names mapped to boxed values; constructors fill it with Add, which throws on a
	/// repeated key, so each key can appear only once per event.
	/// </summary>
	public Dictionary<string, object> props;
	public string eventName;
	public string eventCateg;

	/// <summary>
	/// Takes a props dictionary and forwards it to Answers; events that never assign it leave it
	/// null.
	/// </summary>
	public Action<Dictionary<string, object>> onTrack;

	public CoolaEvent()
	{
		// Subclasses chain here implicitly, so props is non-null even before they assign their own
		// dictionary.
		props = new Dictionary<string, object> ();
	}

	public CoolaEvent(Dictionary<string, object> props)
	{
		// Keeps the caller's dictionary instance itself, so later changes the caller makes to it
		// show up in the event.
		this.props = props;
	}
}

public class LoginEvent : CoolaEvent 
{
	public LoginEvent(string platform)
	{
		props = new Dictionary<string, object> ();

		eventName = "login";
		eventCateg = "Engagement";

		// The lambda captures platform, so the login is reported with the platform given at
		// construction and success always true.
		onTrack = (p) => {
			Fabric.Answers.Answers.LogLogin(platform, true, Coola.AnswersDict(p));
		};
	}
}

public class AppOpened : CoolaEvent
{
	public AppOpened()
	{
		props = new Dictionary<string, object> ();

		eventName = "app_opened";
		eventCateg = "Engagement";

		onTrack = (p) => {
			// The open is logged as a content view whose name, type and id are all "app".
			Fabric.Answers.Answers.LogContentView("app", "app", "app", Coola.AnswersDict(p));
		};
	}
}

public class AppFirstOpened : CoolaEvent
{
	public AppFirstOpened()
	{
		props = new Dictionary<string, object> ();

		eventName = "app_first_opened";
		eventCateg = "Engagement";

		onTrack = (p) => {
			// Sends exactly the same Answers call as AppOpened, so only eventName tells a first
			// open apart.
			Fabric.Answers.Answers.LogContentView("app", "app", "app", Coola.AnswersDict(p));
		};
	}
}

public class QuitEvent: CoolaEvent
{
	public QuitEvent()
	{
		// No attributes and no onTrack, so only the name and category describe the quit.
		props = new Dictionary<string, object> ();

		eventName = "quit";
		eventCateg = "Engagement";

	}
}

public class SocialConnectEvent : CoolaEvent
{
	public SocialConnectEvent(LoginModel login, string view)
	{
		props = new Dictionary<string, object> ();
		eventName = "social_connect";
		eventCateg = "Engagement";

		// Stores the value mapped by Coola.platformKeys, not login.platform itself.
		props.Add ("platform", Coola.platformKeys [login.platform]);
		props.Add ("view", view);
	}
}

public class SignupEvent : CoolaEvent
{
	public SignupEvent(LoginModel login)
	{
		props = new Dictionary<string, object> ();
		eventName = "user_signup";
		eventCateg = "Engagement";

		props.Add ("platform", Coola.platformKeys [login.platform]);

		onTrack = (p) => {
			// Unlike props, Answers gets the raw login.platform, read from the captured login when
			// the callback runs.
			Fabric.Answers.Answers.LogSignUp(login.platform, true, Coola.AnswersDict(p));
		};
	}
}

public class UserSentPurchaseEvent : CoolaEvent
{
	public UserSentPurchaseEvent(ShopItemModel item)
	{
		props = new Dictionary<string, object> ();

		eventName = "user_sent_purchase";
		eventCateg = "Monetization";

		// Multiplying by 1f stores a float when the model field is an integer, e.g. quantity 3
		// becomes 3.0f.
		props.Add ("price_usd", item.priceUsd * 1f);
		props.Add ("quantity", item.quantity * 1f);
		props.Add ("original_price", item.originalPriceUsd * 1f);
		props.Add ("item_type", item.item);
	}
}

public class PurchaseEvent : CoolaEvent
{
	public PurchaseEvent(ShopItemModel item)
	{
		// Success path: purchase_result is true and no failure reason is added.
		Construct (item, true, null);
	}

	public PurchaseEvent(ShopItemModel item, string error)
	{
		// Failure path: purchase_result is false; a null error still counts as failure but adds no
		// purchase_failure_reason key.
		Construct (item, false, error);
	}

	/// <summary>
	/// Shared by both constructors so the two outcomes carry identical item fields.
	/// </summary>
	void Construct(ShopItemModel item, bool success, string error)
	{
		props = new Dictionary<string, object> ();

		eventName = "purchase";
		eventCateg = "Monetization";

		props.Add ("price_usd", item.priceUsd * 1f);
		props.Add ("quantity", item.quantity * 1f);
		props.Add ("original_price", item.originalPriceUsd * 1f);
		props.Add ("item_type", item.item);
		props.Add ("purchase_result", success);
		if (error != null) {
			props.Add ("purchase_failure_reason", error);
		}
	}
}

public class PageVisitEvent : CoolaEvent
{
	public PageVisitEvent(string page)
	{
		props = new Dictionary<string, object> ();

		// The name embeds the game and page, e.g. game "g" and page "shop" give "g_visit_shop", so
		// each page gets its own event name.
		eventName = GlobalConfig.game + "_visit_" + page;
		eventCateg = "Navigations";
		// Nav.navSource is read now, when the event is built, not when it is tracked.
		props.Add("nav_source", Nav.navSource);

		onTrack = (p) => {
			Fabric.Answers.Answers.LogContentView(page, "page", page, Coola.AnswersDict(p));
		};
	}
}

public class PopupSeenEvent : CoolaEvent
{
	public PopupSeenEvent(string popup)
	{
		props = new Dictionary<string, object>();

		// Same naming scheme as page visits, e.g. game "g" and popup "win" give "g_saw_win".
		eventName = GlobalConfig.game + "_saw_" + popup;
		eventCateg = "Popups";

		onTrack = (p) => {
			Fabric.Answers.Answers.LogContentView(popup, "popup", popup, Coola.AnswersDict(p));
		};
	}
}

public class PushSentEvent : CoolaEvent
{
	public PushSentEvent(string notificationType, string text, int count)
	{
		props = new Dictionary<string, object>();
		
		// The count is stored as an int here, without the float conversion used elsewhere.
		props.Add("notification_count", count);
		props.Add("notification_type", notificationType);
		props.Add("notification_text", text);
		
		eventName = GlobalConfig.game + "_notification_triggered";
		eventCateg = "Engagement";
	}
}

public class PushOpenedEvent : CoolaEvent
{
	public PushOpenedEvent(string notificationType, string text)
	{
		props = new Dictionary<string, object>();
		
		// The click count is the string "1", not a number, so each opened event stands for one
		// click.
		props.Add("notification_click_count", "1");
		props.Add("notification_type", notificationType);
		props.Add("notification_text", text);
		
		eventName = GlobalConfig.game + "_notification_opened";
		eventCateg = "Engagement";
	}
}

public class CollectedChipsEvent : CoolaEvent
{
	public CollectedChipsEvent(int chips)
	{
		props = new Dictionary<string, object>();
		props.Add("quantity_collected", chips);
		
		eventName = GlobalConfig.game + "_collected_chips";
		eventCateg = "Monetization";
	}
}

public class GameRoundStartedEvent : CoolaEvent
{
	public GameRoundStartedEvent(CurrentLevelModel current)
	{	
		eventName = "game_round_started";
		eventCateg = "Play";

		props = new Dictionary<string, object>();
		// level_number is a float in props, while onTrack passes Answers the same number as a
		// string.
		props.Add("level_number", current.level.number * 1f);
		props.Add("is_first_time", current.isFirstTime);

		onTrack = (p) => {
			Fabric.Answers.Answers.LogLevelStart(current.level.number.ToString(),  Coola.AnswersDict(p));
		};
	}
}

public class GameRoundEndedEvent : CoolaEvent
{
	public GameRoundEndedEvent(CurrentLevelModel current)
	{	
		eventName = "game_round_ended";
		eventCateg = "Play";

		props = new Dictionary<string, object>();
		props.Add("level_number", current.level.number * 1f);

		// points and stars are left out when there is no outcome, and onTrack counts 0 points.
		if(current.outcome != null) {
			props.Add("points", current.outcome.points * 1f);
			props.Add("stars", current.outcome.stars * 1f);
		}

		// TimeUsed() is called now, so time_secs is the time at construction, while onTrack reads
		// current.outcome again when it runs.
		props.Add("time_secs", current.TimeUsed() * 1f);
		props.Add("moves", current.movesUsed * 1f);
		props.Add("result", current.result);
		props.Add("chips_collected", current.chipsCollected * 1f);
		// The extender count comes from the static CurrentLevelModel.i, not from current, so the
		// two must describe the same level.
		props.Add("extender", CurrentLevelModel.i.extendersUsed * 1f);

		onTrack = (p) => {
			int points = current.outcome != null ? current.outcome.points : 0;
			// points > 0 is passed as the success flag: a round with 0 points, or with no outcome,
			// is reported as not successful.
			Fabric.Answers.Answers.LogLevelEnd(current.level.number.ToString(), points, points > 0, Coola.AnswersDict(p));
		};
	}
}

public class RetryLevelEvent : CoolaEvent
{
	public RetryLevelEvent(CurrentLevelModel current)
	{	
		// The last_ keys describe the round that just ended, since WinPopupController.RetryLevel
		// builds this before the level is reloaded.
		eventName = "sss_retry_level";
		eventCateg = "Play";
		
		props = new Dictionary<string, object>();
		props.Add("level_number", current.level.number * 1f);

		// Without an outcome, last_points and last_stars are simply absent.
		if(current.outcome != null) {
			props.Add("last_points", current.outcome.points * 1f);
			props.Add("last_stars", current.outcome.stars * 1f);
		}

		props.Add("last_time_secs", current.TimeUsed() * 1f);
		props.Add("last_moves", current.movesUsed * 1f);
		props.Add("last_result", current.result);
		props.Add("last_chips_collected", current.chipsCollected * 1f);
	}
}

public class AbortLevelEvent : CoolaEvent
{
	public AbortLevelEvent(CurrentLevelModel current)
	{	
		eventName = "sss_abort_level";
		eventCateg = "Play";
		
		props = new Dictionary<string, object>();
		props.Add("level_number", current.level.number * 1f);
		props.Add("after_time_secs", current.TimeUsed() * 1f);
		props.Add("after_moves", current.movesUsed * 1f);
		// Abort and restart read extendersUsed from current rather than from CurrentLevelModel.i.
		props.Add("with_extenders", current.extendersUsed * 1f);
	}
}

public class RestartLevelEvent : CoolaEvent
{
	public RestartLevelEvent(CurrentLevelModel current)
	{	
		eventName = "sss_restart_level";
		eventCateg = "Play";
		
		props = new Dictionary<string, object>();
		props.Add("level_number", current.level.number * 1f);
		props.Add("after_time_secs", current.TimeUsed() * 1f);
		props.Add("after_moves", current.movesUsed * 1f);
		props.Add("with_extenders", current.extendersUsed * 1f);
	}
}

public class StartPlayEvent : CoolaEvent
{
	public StartPlayEvent()
	{
		eventName = "sss_play_started";
		eventCateg = "Play";
		
		props = new Dictionary<string, object>();
		// Reads the static CurrentLevelModel.i, which must hold a level when this is built, or the
		// member access throws.
		props.Add("level_number", CurrentLevelModel.i.level.number * 1f);
		props.Add("extender", CurrentLevelModel.i.extendersUsed * 1f);
	}
}

public class EndPlayEvent : CoolaEvent
{
	public EndPlayEvent()
	{
		eventName = "sss_play_ended";
		eventCateg = "Play";
		
		props = new Dictionary<string, object>();
		props.Add("level_number", CurrentLevelModel.i.level.number * 1f);
		props.Add("extender", CurrentLevelModel.i.extendersUsed * 1f);

		// Time, moves and chips come from currentPlay, with moves taken from stepsUsed, while
		// result comes from the level model.
		props.Add("time_secs", CurrentLevelModel.i.currentPlay.TimeUsed() * 1f);
		props.Add("moves", CurrentLevelModel.i.currentPlay.stepsUsed * 1f);
		props.Add("result", CurrentLevelModel.i.result);
		props.Add("chips_collected", CurrentLevelModel.i.currentPlay.chipsCollected * 1f);
	}
}

public class VirtualPurchaseEvent : CoolaEvent
{
	public VirtualPurchaseEvent(VirtualItem item, float qty, float amountPaid)
	{
		eventName = GlobalConfig.game + "_virtual_purchase";
		eventCateg = "Monetization";

		props = new Dictionary<string, object>();
		props.Add("chips_cost", amountPaid * 1f);
		props.Add("quantity_purchased", qty * 1f);
		// item_type holds the VirtualItem value itself, not a string.
		props.Add("item_type", item);
	}
}

public class ExtenderOutcomeEvent : CoolaEvent
{
	public ExtenderOutcomeEvent(string type, string outcome)
	{
		eventName = GlobalConfig.game + "_extender_outcome";
		eventCateg = "Monetization";
		
		props = new Dictionary<string, object>();

		props.Add("level_number", CurrentLevelModel.i.level.number * 1f);
		// Reports one more than extendersUsed, e.g. 2 used gives 3.0.
		props.Add("extender", (CurrentLevelModel.i.extendersUsed + 1) * 1f);
		props.Add("time_secs", CurrentLevelModel.i.currentPlay.TimeUsed() * 1f);
		props.Add("moves", CurrentLevelModel.i.currentPlay.stepsUsed * 1f);
		props.Add("result", CurrentLevelModel.i.result);
		props.Add("chips_collected", CurrentLevelModel.i.currentPlay.chipsCollected * 1f);

		props.Add("ext_outcome", outcome);
		props.Add("ext_type", type);
	}
}

public class AdOfferedEvent : CoolaEvent
{
	public AdOfferedEvent(PlacementInfo info)
	{
		eventName = GlobalConfig.game + "_ad_offered";
		eventCateg = "Monetization";
		
		props = new Dictionary<string, object>();
		props.Add("ad_type", info.engagementType);
		props.Add("ad_media", info.mediaType);
		props.Add("ad_placement", info.name);
		props.Add("ad_provider", info.provider);

		// Level fields are added only when CurrentLevelModel.i and its level exist, so ad events
		// built with no level loaded lack those keys.
		if(CurrentLevelModel.i != null && CurrentLevelModel.i.level != null) 
		{
			props.Add("level_number", CurrentLevelModel.i.level.number * 1f);
			props.Add("extender", CurrentLevelModel.i.extendersUsed * 1f);
		}
	}
}

public class AdCompletedEvent : CoolaEvent
{
	public AdCompletedEvent(PlacementInfo info)
	{
		eventName = GlobalConfig.game + "_ad_completed";
		eventCateg = "Monetization";
		
		props = new Dictionary<string, object>();
		props.Add("ad_type", info.engagementType);
		props.Add("ad_media", info.mediaType);
		props.Add("ad_placement", info.name);
		props.Add("ad_provider", info.provider);
	
		if(CurrentLevelModel.i != null && CurrentLevelModel.i.level != null) 
		{
			props.Add("level_number", CurrentLevelModel.i.level.number * 1f);
			props.Add("extender", CurrentLevelModel.i.extendersUsed * 1f);
		}
		
		onTrack = (p) => {
			// The content type joins engagement and media types, e.g. "a" and "b" give "ad_a_b".
			Fabric.Answers.Answers.LogContentView(info.name, "ad_" + info.engagementType + "_" + info.mediaType, info.name, Coola.AnswersDict(p));
		};
	}
}

public class AdDismissedEvent : CoolaEvent
{
	public AdDismissedEvent(PlacementInfo info)
	{
		eventName = GlobalConfig.game + "_ad_dismissed";
		eventCateg = "Monetization";
		
		props = new Dictionary<string, object>();
		props.Add("ad_type", info.engagementType);
		props.Add("ad_media", info.mediaType);
		props.Add("ad_placement", info.name);
		props.Add("ad_provider", info.provider);

		if(CurrentLevelModel.i != null && CurrentLevelModel.i.level != null) 
		{
			props.Add("level_number", CurrentLevelModel.i.level.number * 1f);
			props.Add("extender", CurrentLevelModel.i.extendersUsed * 1f);
		}
	}
}

public class TrainingStarted : CoolaEvent
{
	public TrainingStarted(PlayerModel player)
	{
		eventName = GlobalConfig.game + "_training_started";
		eventCateg = "Monetization";
		
		props = new Dictionary<string, object>();
		props.Add("player_id", player.playerId);
		// player_level is stored as is, without the float conversion applied to time and cost.
		props.Add("player_level", player.level);
		props.Add("training_time", player.trainingTimeInSec * 1f);
		props.Add("training_cost", (player.trainingChipsCost * 1f));
	}
}

public class TrainingFinishNow : CoolaEvent
{
	public TrainingFinishNow(PlayerModel player)
	{
		eventName = GlobalConfig.game + "_training_finish_now";
		eventCateg = "Monetization";
		
		props = new Dictionary<string, object>();
		props.Add("player_id", player.playerId);
		props.Add("player_level", player.level);
		props.Add("training_time", player.trainingTimeInSec * 1f);
		props.Add("training_cost", (player.trainingChipsCost * 1f));
		// Remaining time and the current finish-now cost are captured at construction.
		props.Add("training_time_remaining", (player.trainingTimeLeftInSec * 1f));
		props.Add("training_cost_remaining", (player.currentFinishNowCost * 1f));
	}
}

public class TrainingFinished : CoolaEvent
{
	public TrainingFinished(PlayerModel player)
	{
		// If reading any field throws, the exception is logged and the event keeps what was set
		// before it, e.g. a null player leaves an empty props dictionary.
		try{
		eventName = GlobalConfig.game + "_training_finished";
		eventCateg = "Monetization";
		
		props = new Dictionary<string, object>();
		props.Add("player_id", player.playerId);
		props.Add("player_level", player.level);
		props.Add("training_cost", (player.trainingChipsCost * 1f));
		} catch (System.Exception e) {
			UnityEngine.Debug.Log (e);
		}
	}
}
