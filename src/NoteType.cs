/// <summary>
/// Names six note kinds: Down, Up, Big, None and two ignore variants.
/// </summary>
public enum NoteType
{
    Down,
    Up,
    Big,
    None,
    Ignore,
    IgnoreBreak
}
