namespace Soliter;

/// <summary>
/// One cell of the field. A value type, so the code changes cells in place through the array.
/// </summary>
public struct box
{
    public bool mine;
    public bool flag;
    /// <summary>
    /// Set once the cell is revealed or flagged, and on the border ring.
    /// </summary>
    public bool chek;
    /// <summary>
    /// What a revealed cell shows: '.' for no mines around, a digit, or ' '.
    /// </summary>
    public char show;

    public box(bool mine, bool flag, char show)
    {
        this.mine = mine;
        this.flag = flag;
        this.show = show;
    }

    /// <summary>
    /// Puts the cell in its blank state: no mine, no flag, not checked, show ' '.
    /// </summary>
    public void ar()
    {
        mine = false;
        flag = false;
        chek = false;
        show = ' ';
    }
}
