using UnityEngine;

/*!
\file
\brief Файл, в котором собрана различная информация о приложении.
*/
public enum States {idle,generationWaiting, started,targeting,ended,respawn};
/// <summary>
/// As integers, classic is 0 and none is 4; inserting members shifts these values.
/// </summary>
public enum GameMode {classic, timeMode, windMode, memoryMode,none};

public enum TargetMoving { wait, horizontal, vertical, cross, circle };
