public enum GameState
{
	MainMenu,
	Game,
	GameOverScreen
}
