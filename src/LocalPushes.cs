/*
 * Defines the concrete local notifications. Each sets an id, a type tag, the "main" profile and a
 * `notificationType` entry in `userData` that click handling reads. Each fills in its localized
 * text through `Build`, with the title keyed by "gameTitle" plus the team bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UTNotifications;
using Mgl;

public class FirstLifeReadyPush : LocalPush {

	public FirstLifeReadyPush() : base() {
		Build(new string[0]);
		// Fixed ids 1, 2 and 3 mean each of these three kinds can have only one pending
		// notification at a time.
		this.id = 1;
		this.type = "firstLifeReady";
		this.profile = "main";
		this.userData = new Dictionary<string,string>();
		this.userData.Add("notificationType", this.type);
	}

	public override void Build( string[] messageArgs ) {
		title = I18n.Instance.__("gameTitle" + GlobalConfig.teamBundle);
		message = I18n.Instance.__("firstLifeReady");
	}

}

public class FullLifeReadyPush : LocalPush {

	public FullLifeReadyPush() : base() {
		Build(new string[0]);
		this.id = 2;
		this.type = "fullLifeReady";
		this.profile = "main";
		this.userData = new Dictionary<string,string>();
            	this.userData.Add("notificationType", this.type);
	}

	public override void Build( string[] messageArgs ) {
		title = I18n.Instance.__("gameTitle" + GlobalConfig.teamBundle);
		message = I18n.Instance.__("fullLifeReady");
	}

}

public class SecondDayPush : LocalPush {

	public SecondDayPush() : base() {
		Build(new string[0]);
		this.id = 3;
		this.type = "secondDay";
		this.profile = "main";
		this.userData = new Dictionary<string,string>();
		this.userData.Add("notificationType", this.type );
	}

	public override void Build( string[] messageArgs ) {
		title = I18n.Instance.__("gameTitle" + GlobalConfig.teamBundle);
		message = I18n.Instance.__("secondDayPush");
	}

}


public class RetentionPush : LocalPush {

	public RetentionPush( int mins ) : base() {
		Build(new string[0]);
		// Each delay gets its own id and type, e.g. mins 1440 gives id 401440 and type
		// "retention24h". Integer division makes 90 give "retention1h".
		this.id = 400000 + mins;
		this.type = "retention" + mins / 60 + "h";
		this.profile = "main";
		this.userData = new Dictionary<string,string>();
		this.userData.Add("notificationType", this.type );
	}

	public override void Build( string[] messageArgs ) {
		title = I18n.Instance.__("gameTitle" + GlobalConfig.teamBundle);
		// The integer overload excludes the upper bound, so this picks retentionPush1 or
		// retentionPush2.
		int rand = UnityEngine.Random.Range(1,3);
		message = I18n.Instance.__("retentionPush" + rand);
	}

}

public class UpgradeReadyPush : LocalPush {

	PlayerModel player;

	public UpgradeReadyPush( PlayerModel player ) : base() {
		// `player` is assigned before `Build` because `Build` reads it.
		this.player = player;
		Build(new string[0]);
		// One pending notification per player, e.g. `playerId` 7 gives id 507.
		this.id = 500 + player.playerId;
		this.type = "trainingComplete";
		this.profile = "main";
		this.userData = new Dictionary<string,string>();
		this.userData.Add("notificationType", this.type );
	}

	public override void Build( string[] messageArgs ) {
		title = I18n.Instance.__("gameTitle" + GlobalConfig.teamBundle);
		// Player id 0 gets the "you" text; other players get a text formatted with their name.
		if ( player.playerId == 0 ) message = I18n.Instance.__("trainingCompleteYouPush");
		else  message = I18n.Instance.__("trainingCompletePush", player.name);
	}

}
