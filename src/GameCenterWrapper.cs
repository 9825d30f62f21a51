/*
 * Wraps the Game Center manager: on construction it clears old dispatcher events, registers
 * achievement listeners and initialises the service. A banner appears when an achievement's
 * progress reaches 100.
 */
using UnityEngine;
using System;

public class GameCenterWrapper   {
	
	
	public GameCenterWrapper() {
		
		GameCenterManager.dispatcher.clearEvents();
		
		//Events dispachers for achievements
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_loaded", OnAchievementsLoaded);
		GameCenterManager.dispatcher.addEventListener("game_center_achievement_progress", OnAchievementProgress);
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_reset", OnAchievementsReset);
		
		GameCenterManager.init ();
	}
	
	private void OnAchievementsLoaded() {
	}
	
	private void OnAchievementsReset() {
	}
	
	
	private void OnAchievementProgress(CEvent e) {
		AchievementTemplate achievement = e.data as AchievementTemplate;
		// The banner text is the achievement id with underscores shown as spaces.
		if (achievement.progress == 100) {
			IOSNotificationController.instance.ShowNotificationBanner ("Achievement unlocked!", achievement.id.Replace("_", " "));
		}
	}
	
	/// <summary>
	/// Progress defaults to 100, a full unlock, and nothing is submitted for an achievement already
	/// at 100.
	/// </summary>
	public void PostAchievement(string id, float progress = 100) {
		if (GameCenterManager.getAchievementProgress(id) !=100) {
			GameCenterManager.submitAchievement(progress, id, false);
		}
	}
	
}
