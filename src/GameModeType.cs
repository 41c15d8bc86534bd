public enum GameModeType
{
    Standart,//Standart Mech.
    Spawner,//new Bugs can spawn over time
    Boss,//Boss on level. Equals Time
}
