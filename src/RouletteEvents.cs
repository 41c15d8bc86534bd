/// <summary>
/// Parameterless share and rate delegates, plus roulette selection handlers taking story and level
/// ids.
/// </summary>
public delegate void WPShowShare();
public delegate void WPRateUs();

    public delegate void OnRouletSelectLevelHandler(int storyId, int levelId);
    public delegate void OnRouletSelectStoryHandler(int storyId);
