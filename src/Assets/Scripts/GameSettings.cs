public static class GameSettings {

    //ButtonsInMenu writes isMusic 1 for off, 0 for on
    public static bool IsMusicEnabled() {
        return UnityEngine.PlayerPrefs.GetInt("isMusic") == 0;
    }

    public static bool IsSoundsEnabled() {
        return StaticParams.isSound;
    }
}
