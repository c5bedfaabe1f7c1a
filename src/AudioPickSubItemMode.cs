using System;

/// <summary>
/// Explicit values 0 to 8; append new modes at the end rather than renumber.
/// </summary>
public enum AudioPickSubItemMode
{
    Disabled                     = 0, // 1회만 플레이
    Random                       = 1, // 구간내 random 픽
    RandomNotSameTwice           = 2, // 구간내 random 픽, 단 동일곡 2번x
    Sequence                     = 3, // 반드시 첫번째 곡부터 시작하여 순서대로 돔
    SequenceWithRandomStart      = 4, // 구간내 랜덤으로 시작지점을 설정하고 sequnce
    AllSimultaneously            = 5, // 모든 곡 동시에 출력
    /// <summary>
    /// Plays two items at once, so the range needs at least two entries.
    /// </summary>
    TwoSimultaneously            = 6, // 구간내 2개 개수만 동시 출력
    StartLoopSequenceWithFirst   = 7, // 첫번째곡에 대한 Loop를 끌때까지 재생 후 이하 나머지 노드는 Sequence
    /// <summary>
    /// With an even count this behaves like RandomNotSameTwice; only an odd count allows the same
    /// item twice in a row.
    /// </summary>
    RandomNotSameTwiceOddsEvens  = 8, // 홀수 개수일때 두 번 동일곡 나올 수 있음, RandomNotSameTwice 같으나 홀수에 한해 적용
}
