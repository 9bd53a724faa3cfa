/*
 * Runs a console minesweeper on a triangle, square or hexagon grid, and keeps all of its state in
 * static fields that every method reads and writes. gametype picks the variant, and each
 * dispatcher (BasicSet, Click, Check, LookAround, DrawGame, DrawLose) forwards to its 3, 4 or 6
 * twin. BasicSet or a menu option builds Field through BuildTiles and fills it through IniMines,
 * which also proposes a start cell in x and y. Game then opens that cell, and on each turn Ask
 * draws the board and reads a cell, which it either floods open through Click and Check or flags.
 * Play ends once EndGame is nonzero, and the player may then replay the same layout.
 */
using static PABCSystem.PABCSystem;

namespace Soliter;

public class Soliter
{
    /// <summary>
    /// Number of mines the board was filled with. The win test compares the count of correctly
    /// flagged mines with it, and each in-play board prints it minus the flags.
    /// </summary>
    public static int mines;
    /// <summary>
    /// Upper array bounds of Field. Playable cells run from 1 to xF-1 and from 1 to yF-1, and
    /// indices 0, xF and yF form a frame that BuildTiles marks as checked. With the defaults xF=8
    /// and yF=11 the board is 7 by 10.
    /// </summary>
    public static int xF;
    public static int yF;
    /// <summary>
    /// Cell the player last entered, and also the start cell IniMines picks; x equal to 0 means no
    /// start cell is set.
    /// </summary>
    public static int x;
    public static int y;
    /// <summary>
    /// Game state: 0 while playing, 1 once every mine is flagged, 2 after a mine is opened, 3 when
    /// the player enters 0 to quit. Game also reads the replay answer into it.
    /// </summary>
    public static byte EndGame;
    /// <summary>
    /// Count of cells holding both a mine and a flag, rebuilt from zero after each turn.
    /// </summary>
    public static byte TrueFlag;
    /// <summary>
    /// A value of 3, 4 or 6 selects the variant every dispatcher calls; with any other value they
    /// do nothing and LookAround returns 0.
    /// </summary>
    public static byte gametype;
    /// <summary>
    /// 0 opens cells and 1 places or removes flags; Ask toggles it whenever a coordinate fails to
    /// parse.
    /// </summary>
    public static byte gamemode;
    /// <summary>
    /// Grid of cells including the frame described at xF; BuildTiles creates it and it is replaced
    /// whenever the board is rebuilt.
    /// </summary>
    public static box[,] Field;

    /// <summary>
    /// Opens a cell through the variant for gametype. The variants call back here for their flood
    /// fill, so the recursion always passes through this dispatcher.
    /// </summary>
    public static void Click(int ix, int iy)
    {
        switch (gametype)
        {
            case 3:
            {
                Click3(ix, iy);
            }
                break;
            case 4:
            {
                Click4(ix, iy);
            }
                break;
            case 6:
            {
                Click6(ix, iy);
            }
                break;
        }
    }
    
    /// <summary>
    /// Sets the cell's show character and marks it checked, through the current variant.
    /// </summary>
    public static void Check(int ix, int iy)
    {
        switch (gametype)
        {
            case 3:
            {
                Check3(ix, iy);
            }
                break;
            case 4:
            {
                Check4(ix, iy);
            }
                break;
            case 6:
            {
                Check6(ix, iy);
            }
                break;
        }
    }

    /// <summary>
    /// Restores the default 8 by 11 array (a 7 by 10 board) for the current gametype and places
    /// mines at that variant's density.
    /// </summary>
    public static void BasicSet()
    {
        switch (gametype)
        {
            case 3:
            {
                BasicSet3();
            }
                break;
            case 4:
            {
                BasicSet4();
            }
                break;
            case 6:
            {
                BasicSet6();
            }
                break;
        }
    }

    /// <summary>
    /// Triangle count: mines minus flags among the three cells that share an edge. Two of them are
    /// in the same row (iy-1 and iy+1). When ix+iy is odd the triangle is drawn pointing down and
    /// its third neighbour is in the row above; otherwise the third neighbour is in the row below.
    /// Example: cell (2,3) has an odd sum, so it reads (1,3), (2,2) and (2,4); one mine and no flag
    /// there gives 1. Cells outside 1..xF-1 and 1..yF-1 give 0.
    /// </summary>
    public static int LookAround3(int ix, int iy)
    {
        int n=0;
        if ((0 < ix & ix < xF) & (0 < iy & iy < yF))
        {
            int s=0;
            if ((ix + iy) % 2 == 1)
            {
                if (Field[ix - 1, iy].mine)
                {
                    s=s+1;
                }
                if (Field[ix - 1, iy].flag)
                {
                    s=s-1;
                }
            }

            if ((ix + iy) % 2 == 0)
            {
                if (Field[ix + 1, iy].mine)
                {
                    s=s+1;
                }
                if (Field[ix + 1, iy].flag)
                {
                    s=s-1;
                }
            }

            if (Field[ix, iy - 1].mine)
            {
                s=s+1;
            }

            if (Field[ix, iy - 1].flag)
            {
                s=s-1;
            }

            if (Field[ix, iy + 1].mine)
            {
                s=s+1;
            }

            if (Field[ix, iy + 1].flag)
            {
                s=s-1;
            }
            n = s;
        }

        return n;
    }

    /// <summary>
    /// Square count over the 3 by 3 block around the cell, the cell itself included: plus 1 per
    /// mine and minus 1 per flag. There is no bounds test, so it depends on the frame: for any
    /// playable cell every index stays within 0..xF and 0..yF. The result goes negative when flags
    /// outnumber mines; for example two flags and no mines give -2.
    /// </summary>
    public static int LookAround4(int ix, int iy)
    {
        int n=0;
        for (int j1 = ix - 1; j1 <= ix + 1; j1++)
        {
            for (int j2 = iy - 1; j2 <= iy + 1; j2++)
            {
                if (Field[j1, j2].mine)
                {
                    n=n+1;
                }

                if (Field[j1, j2].flag)
                {
                    n=n-1;
                }
            }
        }

        return n;
    }
    
    /// <summary>
    /// Hex count over six neighbours: the 3 by 3 block minus the cells whose row offset equals
    /// their column offset, that is (ix-1,iy-1), the cell itself and (ix+1,iy+1). This matches the
    /// drawing, where each row is shifted right by half a cell. The row above therefore touches
    /// columns iy and iy+1, and the row below touches iy-1 and iy.
    /// </summary>
    public static int LookAround6(int ix, int iy)
    {
        int n=0;
        for (int j1 = ix - 1; j1 <= ix + 1; j1++)
        {
            for (int j2 = iy - 1; j2 <= iy + 1; j2++)
            {
                if (ix - j1 != iy - j2)
                {
                    if (Field[j1, j2].mine)
                    {
                        n=n+1;
                    }

                    if (Field[j1, j2].flag)
                    {
                        n=n-1;
                    }
                }
            }
        }

        return n;
    }

    /// <summary>
    /// Returns mines minus flags around a cell for the current gametype, or 0 for any other type.
    /// </summary>
    public static int LookAround(int ix, int iy)
    {
        int n = 0;
        switch (gametype)
        {
            case 3:
            {
                n = LookAround3(ix, iy);
            }
                break;
            case 4:
            {
                n = LookAround4(ix, iy);
            }
                break;
            case 6:
            {
                n = LookAround6(ix, iy);
            }
                break;
        }

        return n;
    }

    /// <summary>
    /// Shows the triangle board after a loss: mines as X, flags as ^ (X^ for a correctly flagged
    /// mine), and every other cell as its stored show character. It reads Field, not a.
    /// </summary>
    public static void DrawLose3(box[,] a)
    {
        int t;
        Write(" __// ");
        for (int j2 = 1; j2 <= yF - 1; j2++)
        {
            // Each header column is a 3-wide number plus '|', matching the 4-character width of a
            // triangle cell.
            Write(FormatValue(j2, 3));
            Write('|');
        }

        writeln();
        Write("   |> ");
        // Top edge of the first row: Round(yF/2d)-1 pairs of 4-character pieces. With yF=11,
        // Round(5.5) is 6, so j3 runs 0..4 and writes 5 pairs, 40 characters for 10 cells of 4
        // characters each.
        for (int j3 = 0; j3 <= Round(yF / 2d) - 2; j3++)
        {
            Write(">><<", "----");
        }

        writeln();
        // t is not changed below, so the counter line prints the full mine count.
        t = 0;
        for (int j4 = 1; j4 <= xF - 1; j4++)
        {
            Write(FormatValue(j4, 3), "<< ");
            for (int j5 = 1; j5 <= yF - 1; j5++)
            {
                // An odd ix+iy is a downward triangle drawn as \ then /, an even one is upward as
                // / then \. The same parity picks the third neighbour in LookAround3.
                if ((j4 + j5) % 2 == 1)
                {
                    Write('\\');
                }
                else
                {
                    Write('/');
                }

                if (Field[j4, j5].mine)
                {
                    if (Field[j4, j5].flag)
                    {
                        Write( "X^");
                    }
                    else
                    {
                        Write("X ");
                    }
                }
                else if (Field[j4, j5].flag)
                {
                    Write(" ^");
                }
                else
                {
                    Write(' ', Field[j4, j5].show);
                }
                if ((j4 + j5) % 2 == 1)
                {
                    Write('/');
                }
                else
                {
                    Write('\\');
                }
            }

            writeln();
            Write("   |><");
            // The separator flips phase with row parity, because each row starts with the opposite
            // orientation to the row above it.
            if (j4 % 2 == 0)
            {
                for (int j6 = 0; j6 <= Round(yF / 2d) - 2; j6++)
                {
                    Write(">><<", "----");
                }
            }
            else
            {
                for (int j6 = 0; j6 <= Round(yF / 2d) - 2; j6++)
                {
                    Write("----", ">><<");
                }
            }

            writeln();
        }

        Write(" Cчётчик мин = ", mines - t);
        if (mines - t < 0)
        {
            Write(" где-то флаг неверно стоит");
        }

        switch (gamemode)
        {
            case 0:
            {
                writeln(" X");
            }
                break;
            case 1:
            {
                writeln(" ^");
            }
                break;
        }
    }
    
    /// <summary>
    /// Shows the square board after a loss. Each cell writes ^ or a space for the flag, then X for
    /// a mine or else the stored show character, and stays 4 characters wide. It reads Field, not
    /// a, and prints no mine counter.
    /// </summary>
    public static void DrawLose4(box[,] a)
    {
        writeln();
        int j;
        j= 1;
        Write(" __//");
        for (int j1 = 1; j1 <= yF - 1; j1++)
        {
            Write(FormatValue(j1, 3));
            Write('|');
        }

        writeln();
        for (int i1 = 1; i1 <= xF - 1; i1++)
        {
            Write(FormatValue(j, 3));
            Write("||");
            for (int j2 = 1; j2 <= yF - 1; j2++)
            {
                if (Field[i1, j2].flag)
                {
                    Write('^');
                }
                else
                {
                    Write(' ');
                }

                if (Field[i1, j2].mine)
                {
                    Write('X', Field[i1, j2].show, '|');
                }
                else
                {
                    Write("", Field[i1, j2].show, " |");
                }
            }

            writeln();
            Write("   |");
            for (int j3 = 1; j3 <= yF - 1; j3++)
            {
                Write("+---");
            }

            Write('+');
            writeln();
            j++;
        }

    }
    
    /// <summary>
    /// Shows the hexagon board after a loss. Each row is indented two spaces more than the one
    /// before it through t, which gives the half-cell offset LookAround6 assumes. Mines show as X,
    /// flags as ^, and other cells as their stored show character.
    /// </summary>
    public static void DrawLose6(box[,] a)
    {
        int t;
        t = 0;
        Write("   \\");
        for (int j1 = 1; j1 <= yF - 1; j1++)
        {
            Write(FormatValue(j1, 3));
            Write('\\');
        }

        writeln();
        // t is still 0 here, so the top hex edges are indented by four spaces.
        for (int j = 0; j <= t + 3; j++)
        {
            Write(' ');
        }

        for (int j = 0; j <= yF - 1; j++)
        {
            Write("\\_/ ");
        }

        writeln();
        for (int i1 = 1; i1 <= xF - 1; i1++)
        {
            for (int j = 0; j <= t; j++)
            {
                Write(' ');
            }

            Write(FormatValue(i1, 3), ' ');
            for (int j1 = 1; j1 <= yF - 1; j1++)
            {
                Write('|');
                if (Field[i1, j1].mine)
                {
                    if (Field[i1, j1].flag)
                    {
                        Write("X^\\");
                    }
                    else
                    {
                        Write("X  ");
                    }
                }
                else if (Field[i1, j1].flag)
                {
                    Write(" ^\\");
                }
                else
                {
                    Write(' ', Field[i1, j1].show, ' ');
                }
            }

            writeln('|');
            for (int j = 0; j <= t + 4; j++)
            {
                Write(' ');
            }

            for (int j = 0; j <= yF - 1; j++)
            {
                Write(" \\_/");
            }

            writeln();
            // Two spaces is half of the 4-character cell ('|' plus three characters).
            t = t + 2;
        }

    }
    

    /// <summary>
    /// Draws the revealed board for the current gametype after a mine has been opened.
    /// </summary>
    public static void DrawLose(box[,] a)
    {
        switch (gametype)
        {
            case 3:
            {
                DrawLose3(a);
            }
                break;
            case 4:
            {
                DrawLose4(a);
            }
                break;
            case 6:
            {
                DrawLose6(a);
            }
                break;
        }
    }
    
    /// <summary>
    /// Board for triangles during play. It counts the flags so it can show remaining mines as
    /// mines minus flags. Checked cells without a flag show the adjusted neighbour count, with '.'
    /// standing for zero.
    /// </summary>
    public static void DrawGame3(box[,] a)
    {
        int j;
        Write(" X\\\\Y/");
        int flags;
        for (int j2 = 1; j2 <= yF - 1; j2++)
        {
            Write(FormatValue(j2, 3));
            Write('|');
        }

        writeln();
        Write("   |> ");
        for (int j3 = 0; j3 <= Round(yF / 2d) - 2; j3++)
        {
            Write(">><<", "----");
        }

        writeln();
        j = 1;
        flags = 0;
        for (int i1 = 1; i1 <= xF - 1; i1++)
        {
            Write(FormatValue(j, 3));
            Write("<< ");
            for (int j2 = 1; j2 <= yF - 1; j2++)
            {
                if (Field[i1, j2].flag)
                {
                    flags++;
                }

                // Ask sets chek together with each flag, so this test picks cells that were
                // actually opened. The count is recomputed by LookAround on every draw rather than
                // read from show, so it follows flags placed after opening, and a negative value
                // keeps its sign, e.g. \-1/.
                if ((Field[i1, j2].chek & !Field[i1, j2].flag))
                {
                    if (i1 % 2 == 0)
                    {
                        if (LookAround(i1, j2) < 0)
                        {
                            if ((i1 + j2) % 2 == 1)
                            {
                                Write('\\', LookAround(i1, j2), '/');
                            }
                            else
                            {
                                Write('/', LookAround(i1, j2), '\\');
                            }
                        }
                        else if (LookAround(i1, j2) == 0)
                        {
                            if ((i1 + j2) % 2 == 1)
                            {
                                Write("\\ ./");
                            }
                            else
                            {
                                Write("/ .\\");
                            }
                        }
                        else if ((i1 + j2) % 2 == 1)
                        {
                            Write("\\ ", LookAround(i1, j2), '/');
                        }
                        else
                        {
                            Write("/ ", LookAround(i1, j2), '\\');
                        }
                    }
                    else if (LookAround(i1, j2) < 0)
                    {
                        if ((i1 + j2) % 2 == 1)
                        {
                            Write('\\', LookAround(i1, j2), '/');
                        }
                        else
                        {
                            Write('/', LookAround(i1, j2), '\\');
                        }
                    }
                    else if (LookAround(i1, j2) == 0)
                    {
                        if ((i1 + j2) % 2 == 1)
                        {
                            Write("\\ ./");
                        }
                        else
                        {
                            Write("/ .\\");
                        }
                    }
                    else if ((i1 + j2) % 2 == 1)
                    {
                        Write("\\ ", LookAround(i1, j2), '/');
                    }
                    else
                    {
                        Write("/ ", LookAround(i1, j2), '\\');
                    }
                }
                else if (i1 % 2 == 0)
                {
                    if (Field[i1, j2].flag)
                    {
                        if ((i1 + j2) % 2 == 1)
                        {
                            Write("\\^ /");
                        }
                        else
                        {
                            Write("/^ \\");
                        }
                    }
                    else if ((i1 + j2) % 2 == 1)
                    {
                        Write("\\  /");
                    }
                    else
                    {
                        Write("/  \\");
                    }
                }
                else if (Field[i1, j2].flag)
                {
                    if ((i1 + j2) % 2 == 1)
                    {
                        Write("\\^ /");
                    }
                    else
                    {
                        Write("/^ \\");
                    }
                }
                else if ((i1 + j2) % 2 == 1)
                {
                    Write("\\  /");
                }
                else
                {
                    Write("/  \\");
                }
            }

            writeln();
            Write("   |> ");
            if (i1 % 2 == 0)
            {
                for (int j3 = 0; j3 <= Round(yF / 2d) - 2; j3++)
                {
                    Write(">><<", "----");
                }
            }
            else
            {
                for (int j3 = 0; j3 <= Round(yF / 2d) - 2; j3++)
                {
                    Write("----", ">><<");
                }
            }

            writeln();
            j++;
        }

        // The counter goes negative once there are more flags than mines, and a warning follows
        // it. The trailing mark shows the mode: X for opening, ^ for flagging.
        Write(" Cчётчик мин = ", mines - flags);
        if (mines - flags < 0)
        {
            Write(" где-то флаг неверно стоит");
        }

        switch (gamemode)
        {
            case 0:
            {
                writeln(" X");
            }
                break;
            case 1:
            {
                writeln(" ^");
            }
                break;
        }
    }

    /// <summary>
    /// Square board during play. An opened, unflagged cell shows the recomputed count in three
    /// characters: " . " for zero, " 2 " for a positive count and "-2 " for a negative one, so
    /// flags placed later change the number. Flags show as ^ and unopened cells as blanks. flags
    /// counts every flagged interior cell for the mine counter.
    /// </summary>
    public static void DrawGame4(box[,] a)
    {
         int j;
        j = 1;
        Write(" X\\Y/");
        int flags;
        for (int j2 = 1; j2 <= yF - 1; j2++)
        {
            Write(FormatValue(j2, 3));
            Write('|');
        }

        writeln();
        Write("   |");
        for (int j3 = 1; j3 <= yF - 1; j3++)
        {
            Write("+---");
        }

        writeln('+');
        flags = 0;
        for (int i1 = 1; i1 <= xF - 1; i1++)
        {
            Write(FormatValue(j, 3));
            Write("||");
            for (int j2 = 1; j2 <= yF - 1; j2++)
            {
                if (Field[i1, j2].flag)
                {
                    flags++;
                }

                if ((Field[i1, j2].chek & !Field[i1, j2].flag))
                {
                    if (LookAround(i1, j2) < 0)
                    {
                        if (LookAround(i1, j2) == 0)
                        {
                            Write(" .", ' ');
                        }
                        else
                        {
                            Write("", LookAround(i1, j2), ' ');
                        }
                    }
                    else if (LookAround(i1, j2) == 0)
                    {
                        Write(" .", ' ');
                    }
                    else
                    {
                        Write(' ', LookAround(i1, j2), ' ');
                    }
                }
                else if (Field[i1, j2].flag)
                {
                    Write("^\\ ");
                }
                else
                {
                    Write("   ");
                }

                Write('|');
            }

            writeln();
            Write("   |");
            for (int j3 = 1; j3 <= yF - 1; j3++)
            {
                Write("+---");
            }

            Write('+');
            writeln();
            j++;
        }

        Write(" Cчётчик мин = ", mines - flags);
        if (mines - flags < 0)
        {
            Write(" где-то флаг неверно стоит");
        }

        switch (gamemode)
        {
            case 0:
            {
                writeln(" X");
            }
                break;
            case 1:
            {
                writeln(" ^");
            }
                break;
        }
    }

    /// <summary>
    /// Hex board during play, indented as in DrawLose6. Only checked cells show content. A flagged
    /// cell holding a mine is drawn as X^, and a flagged empty cell as ^. Flags are counted among
    /// checked cells only, which takes in every flag because Ask sets chek with each flag.
    /// </summary>
    public static void DrawGame6(box[,] a)
    {
        int t;
        t = 0;
        Write("   \\");
        int flags;
        for (int j2 = 1; j2 <= yF - 1; j2++)
        {
            Write(FormatValue(j2, 3));
            Write('\\');
        }

        writeln();
        for (int j3 = 0; j3 <= t + 3; j3++)
        {
            Write(' ');
        }

        for (int j3 = 0; j3 <= yF - 1; j3++)
        {
            Write("\\_/ ");
        }

        writeln();
        flags = 0;
        for (int i1 = 1; i1 <= xF - 1; i1++)
        {
            for (int j = 0; j <= t; j++)
            {
                Write(' ');
            }

            Write(FormatValue(i1, 3), ' ');
            for (int j2 = 1; j2 <= yF - 1; j2++)
            {
                Write('|');
                if (Field[i1, j2].chek)
                {
                    if (Field[i1, j2].mine)
                    {
                        if (Field[i1, j2].flag)
                        {
                            Write("X^\\");
                            flags++;
                        }
                        else
                        {
                            Write("X  ");
                        }
                    }
                    else if (Field[i1, j2].flag)
                    {
                        Write(" ^\\");
                        flags++;
                    }
                    else
                    {
                        // A zero count is shown as '.', the same mark Check6 stores for a zero.
                        if (LookAround(i1, j2) != 0)
                        {
                            Write(' ', LookAround(i1, j2), ' ');
                        }
                        else
                        {
                            Write(" . ");
                        }

                    }
                }
                else
                {
                    Write("   ");
                }
            }

            writeln('|');
            for (int j4 = 0; j4 <= t + 4; j4++)
            {
                Write(' ');
            }

            for (int j5 = 0; j5 <= yF - 1; j5++)
            {
                Write(" \\_/");
            }

            writeln();
            t = t + 2;
        }

        Write(" Cчётчик мин = ", mines - flags);
        if (mines - flags < 0)
        {
            Write(" где-то флаг неверно стоит ");
        }

        switch (gamemode)
        {
            case 0:
            {
                writeln('X');
            }
                break;
            case 1:
            {
                writeln('^');
            }
                break;
        }
    }

    /// <summary>
    /// Draws the in-play board for the current gametype; Ask calls it before each prompt.
    /// </summary>
    public static void DrawGame(box[,] a)
    {
        switch (gametype)
        {
            case 3:
            {
                DrawGame3(a);
            }
            break;
            case 4:
            {
                DrawGame4(a);
            }
            break;
            case 6:
            {
                DrawGame6(a);
            }
            break;
        }
    }

    /// <summary>
    /// Triangle flood fill. A checked cell, including the frame cells BuildTiles pre-checks, ends
    /// the recursion. Check runs first because it writes show and sets chek, and chek must be set
    /// before recursing so that neighbours do not come back to this cell. Opening a mine sets
    /// EndGame to 2. A zero count ('.') opens the two row neighbours and the third neighbour chosen
    /// by the same parity as in LookAround3.
    /// </summary>
    public static void Click3(int ix, int iy)
    {
        if (((0 < ix & ix < xF) | (0 < iy & iy < yF)))
        {
            if (!Field[ix, iy].chek)
            {
                Check(ix, iy);
                if (Field[ix, iy].mine)
                {
                    EndGame = 2;
                }
                else if (Field[ix, iy].show == '.')
                {
                    Click(ix, iy - 1);
                    Click(ix, iy + 1);
                    if ((ix + iy) % 2 == 1)
                    {
                        Click(ix - 1, iy);
                    }
                    else
                    {
                        Click(ix + 1, iy);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Square flood fill: works like Click3, but a '.' cell opens all eight surrounding cells. The
    /// loop also visits the cell itself, which returns at once because it is now checked.
    /// </summary>
    public static void Click4(int ix, int iy)
    {
        if (((0 < ix & ix < xF) | (0 < iy & iy < yF)))
        {
            if (!Field[ix, iy].chek)
            {
                Check(ix, iy);
                if (Field[ix, iy].mine)
                {
                    EndGame = 2;
                }
                else
                {
                    for (int x1 = ix - 1; x1 <= ix + 1; x1++)
                    {
                        for (int y1 = iy - 1; y1 <= iy + 1; y1++)
                        {
                            if (Field[ix, iy].show == '.')
                            {
                                Click(x1, y1);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Hex flood fill over the same six neighbours LookAround6 counts; it skips the two diagonal
    /// corners and the cell itself.
    /// </summary>
    public static void Click6(int ix, int iy)
    {
        if (((0 < ix & ix < xF) | (0 < iy & iy < yF)))
        {
            if (!Field[ix, iy].chek)
            {
                Check(ix, iy);
                if (Field[ix, iy].mine)
                {
                    EndGame = 2;
                }
                else
                {
                    for (int x1 = ix - 1; x1 <= ix + 1; x1++)
                    {
                        for (int y1 = iy - 1; y1 <= iy + 1; y1++)
                        {
                            if (Field[ix, iy].show == '.')
                            {
                                if (ix - x1 != iy - y1)
                                    Click(x1, y1);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// For a non-mine cell, stores the triangle count as a show character. A negative count (more
    /// flags than mines) maps to the digit of its absolute value, and 0 becomes '.', which the
    /// Click methods test to keep flooding. Counts outside -3..3 print an error and leave show
    /// unchanged. The cell is marked checked even when it holds a mine.
    /// </summary>
    public static void Check3(int ix, int iy)
    {
        if (!Field[ix, iy].mine)
        {
            switch (LookAround(ix, iy))
            {
                case -3:
                    Field[ix, iy].show = '3';
                    break;
                case -2:
                    Field[ix, iy].show = '2';
                    break;
                case -1:
                    Field[ix, iy].show = '1';
                    break;
                case 0:
                    Field[ix, iy].show = '.';
                    break;
                case 1:
                    Field[ix, iy].show = '1';
                    break;
                case 2:
                    Field[ix, iy].show = '2';
                    break;
                case 3:
                    Field[ix, iy].show = '3';
                    break;
                default:
                    Write("Ошибка подсчёта мин");
                    break;
            }
        }
        Field[ix, iy].chek = true;
    }

    public static void Check4(int ix, int iy)
    {
        if (!Field[ix, iy].mine)
        {
            switch (LookAround(ix, iy))
            {
                // Counts of -9 and 9 leave show as it is.
                case -9:
                    break;
                case -8:
                    Field[ix, iy].show = '8';
                    break;
                case -7:
                    Field[ix, iy].show = '7';
                    break;
                case -6:
                    Field[ix, iy].show = '6';
                    break;
                case -5:
                    Field[ix, iy].show = '5';
                    break;
                case -4:
                    Field[ix, iy].show = '4';
                    break;
                case -3:
                    Field[ix, iy].show = '3';
                    break;
                case -2:
                    Field[ix, iy].show = '2';
                    break;
                case -1:
                    Field[ix, iy].show = '1';
                    break;
                case 0:
                    Field[ix, iy].show = '.';
                    break;
                case 1:
                    Field[ix, iy].show = '1';
                    break;
                case 2:
                    Field[ix, iy].show = '2';
                    break;
                case 3:
                    Field[ix, iy].show = '3';
                    break;
                case 4:
                    Field[ix, iy].show = '4';
                    break;
                case 5:
                    Field[ix, iy].show = '5';
                    break;
                case 6:
                    Field[ix, iy].show = '6';
                    break;
                case 7:
                    Field[ix, iy].show = '7';
                    break;
                case 8:
                    Field[ix, iy].show = '8';
                    break;
                case 9:
                    break;
                default:
                    Write("Ошибка подсчёта мин");
                    break;
            }
        }
        Field[ix, iy].chek = true;
    }
    
    /// <summary>
    /// Hex form of Check3: counts from -6 to 6 map to the digit of their absolute value, and 0
    /// becomes '.'.
    /// </summary>
    public static void Check6(int ix, int iy)
    {
        if (!Field[ix, iy].mine)
        {
            switch (LookAround(ix, iy))
            {
                case -6:
                    Field[ix, iy].show = '6';
                    break;
                case -5:
                    Field[ix, iy].show = '5';
                    break;
                case -4:
                    Field[ix, iy].show = '4';
                    break;
                case -3:
                    Field[ix, iy].show = '3';
                    break;
                case -2:
                    Field[ix, iy].show = '2';
                    break;
                case -1:
                    Field[ix, iy].show = '1';
                    break;
                case 0:
                    Field[ix, iy].show = '.';
                    break;
                case 1:
                    Field[ix, iy].show = '1';
                    break;
                case 2:
                    Field[ix, iy].show = '2';
                    break;
                case 3:
                    Field[ix, iy].show = '3';
                    break;
                case 4:
                    Field[ix, iy].show = '4';
                    break;
                case 5:
                    Field[ix, iy].show = '5';
                    break;
                case 6:
                    Field[ix, iy].show = '6';
                    break;
                default:
                    Write("Ошибка подсчёта мин");
                    break;
            }
        }
        Field[ix, iy].chek = true;
    }

    /// <summary>
    /// Allocates an (ix+1) by (iy+1) grid so that indices 0..ix and 0..iy exist, and fills it with
    /// fresh cells. Cells on any edge are marked checked, so the flood fill stops at them and
    /// LookAround4 and LookAround6 can read them without leaving the array. Example: ix=8 and iy=11
    /// give 9 by 12 entries with a 7 by 10 playable middle.
    /// </summary>
    public static box[,] BuildTiles(int ix, int iy)
    {
        box[,] MTtiles;
        MTtiles = new box[ix + 1, iy + 1];
        for (int i = 0; i <= ix; i++)
        {
            for (int j = 0; j <= iy; j++)
            {
                // Calls ar on every default cell before the next loop replaces each cell.
                MTtiles[i,j].ar();
            }
        }
        for (int i = 0; i <= ix; i++)
        {
            for (int j = 0; j <= iy; j++)
            {
                MTtiles[i, j] = new box(false, false, ' ');
                if (((i == 0) | (i == ix) | (j == 0) | (j == iy)))
                    MTtiles[i, j].chek = true;
            }
        }
        return MTtiles;
    }

    /// <summary>
    /// Places mines by sweeping the interior row by row, again and again: each cell without a mine
    /// gets one when Random(10) returns 0, until the count is used up. mines is the parameter here
    /// and shadows the field, so the field keeps the requested total. The loop ends only when the
    /// count reaches zero, so it needs no more mines than there are playable cells. The start
    /// search below calls LookAround, which reads Field; every caller passes Field itself.
    /// </summary>
    public static box[,] IniMines(box[,] InputF, int mines)
    {
        int x1, y1, r;
        do
        {
            for (x1 = 1; x1 <= xF - 1; x1++)
            {
                for (y1 = 1; y1 <= yF - 1; y1++)
                {
                    if (!InputF[x1, y1].mine)
                        if (mines > 0)
                        {
                            r = Random(10);
                            if (r == 0)
                            {
                                InputF[x1, y1].mine = true;
                                mines = mines - 1;
                            }
                        }
                }
            }
        } while (mines != 0);

        // Picks a starting cell with no mine and a zero adjusted count, away from the edges by
        // about a sixth of each dimension. The last such cell found in scan order wins. If none
        // exists, x stays 0 and Game makes its own scan.
        x = 0;
        // With xF=8, Round(8/6d) is 1, so x1 runs 2..6; with yF=11, Round(11/6d) is 2, so y1 runs
        // 3..8.
        for (x1 = 1 + Round(xF / 6d); x1 <= xF - 1 - Round(xF / 6d); x1++)
        {
            for (y1 = 1 + Round(yF / 6d); y1 <= yF - 1 - Round(yF / 6d); y1++)
                if (LookAround(x1, y1) == 0 && !InputF[x1, y1].mine)
                { 
                    x = x1; 
                    y = y1; 
                }
        }

        return InputF;
    }

    /// <summary>
    /// Triangle defaults: a 7 by 10 board with Round(70/6d)=12 mines, about one cell in six.
    /// </summary>
    public static void BasicSet3()
    {
        xF = 8;
        yF = xF + 3;
        gametype = 3;
        Field = BuildTiles(xF, yF);
        // mines is set before IniMines, which takes it by value and leaves the field at this total
        // for the win test.
        mines = Round((xF - 1) * (yF - 1) / 6d);
        Field = IniMines(Field, mines);
        gamemode = 0;
        writeln("Начальные настройки:");
        writeln(" - размер = ", xF - 1,'x', yF - 1, " это ", (xF - 1) * (yF - 1), " площадь,");
        writeln(" - мин на поле ", Round((xF - 1) * (yF - 1) / 6d));
        writeln(" - режим ", gametype);
    }

    /// <summary>
    /// Square defaults: the same board with Round(70/5d)=14 mines.
    /// </summary>
    public static void BasicSet4()
    {
        xF = 8;
        yF = xF + 3;
        gametype = 4;
        Field = BuildTiles(xF, yF);
        mines = Round((xF - 1) * (yF - 1) / 5d);
        Field = IniMines(Field, mines);
        gamemode = 0;
        writeln("Начальные настройки:");
        writeln(" - размер = ", xF - 1, ' ', yF - 1, " это ", (xF - 1) * (yF - 1), " клетки(ок), ");
        writeln(" - мин ", Round((xF - 1) * (yF - 1) / 5d));
        writeln(" - режим ", gametype);
    }

    /// <summary>
    /// Hexagon defaults: the same board with Round(70/4d)=18 mines.
    /// </summary>
    public static void BasicSet6()
    {
        xF = 8;
        yF = xF + 3;
        gametype = 6;
        Field = BuildTiles(xF, yF);
        mines = Round((xF - 1) * (yF - 1) / 4d);
        Field = IniMines(Field, mines);
        gamemode = 0;
        writeln("Начальные настройки:");
        writeln(" - размер = ", xF - 1, ' ', yF - 1, " это ", (xF - 1) * (yF - 1), " клетки(ок), ");
        writeln(" - мин ", Round((xF - 1) * (yF - 1) / 4d));
        writeln(" - режим ", gametype);
    }

    /// <summary>
    /// Reads one move, redrawing the board on each try, until it gets a playable pair or the player
    /// enters 0. Input that does not parse as a number, such as F, switches gamemode between
    /// opening and flagging and asks for that coordinate again. A pair is accepted when it lies
    /// inside 1..xF-1 and 1..yF-1 and the cell is either unopened or flagged.
    /// </summary>
    public static void Ask()
    {
        bool i;
        i = false;
        do
        {
            writeln();
            DrawGame(Field);
            writeln();

            while (!TryRead(ref x, ""))
            {
                if (gamemode == 1)
                {
                    writeln(" Теперь копаешь X");
                    gamemode = 0;
                }
                else
                {
                    writeln(" Теперь флаги ставишь ^");
                    gamemode = 1;
                }
                Write("Нужно ввести X ");
            }

            // A 0 for either coordinate quits: EndGame 3 ends Game's turn loop without a win or
            // loss message.
            if (x == 0)
            {
                EndGame = 3;
                i = true;
                writeln("Очень жаль.");
                break;
            }

            while (!TryRead(ref y, ""))
            {
                if (gamemode == 1)
                {
                    writeln("Теперь копаешь X");
                    gamemode = 0;
                }
                else
                {
                    writeln("Теперь флаги ставишь ^");
                    gamemode = 1;
                }
                Write("Нужно ввести Y ");
            }

            if (y == 0)
            {
                EndGame = 3;
                i = true;
                writeln("Очень жаль.");
                break;
            }

            // Flagged cells are checked, so the flag test is what lets a flagged cell be chosen
            // again to remove its flag.
            if ((0 < x && x < xF) && (0 < y && y < yF) && (!Field[x, y].chek | Field[x, y].flag))
                i = true;
            else
            {
                writeln("Было проверено или вне границ, ", "попробуйте снова");
            }
        } while (!i);
        if (EndGame == 0)
        {
            // In opening mode a flagged cell is still passed to Click, but it stays closed because
            // its chek is set.
            if (gamemode == 0)
                Click(x, y);
            else if (Field[x, y].flag)
            {
                // flag and chek change together: a flagged cell counts as checked, so the flood
                // fill skips it, and removing the flag makes it openable again.
                Field[x, y].flag = false;
                Field[x, y].chek = false;

            }
            else
            {
                Field[x, y].flag = true;
                Field[x, y].chek = true;
            }
        }
        if (EndGame == 2)
        { 
            writeln(" Тут была мина, проиграно.");
        }
    }

    /// <summary>
    /// Clears the player's progress on the interior without touching mines, so the same layout can
    /// be played again. It also sets EndGame and TrueFlag back to 0. Frame cells keep chek set.
    /// </summary>
    public static void ResetCheck(box[,] a)
    {
        for (int x1 = 1; x1 <= xF - 1; x1++)
        {
            for (int y1 = 1; y1 <= yF - 1; y1++)
            {
                a[x1, y1].chek = false;
                a[x1, y1].flag = false;
                a[x1, y1].show = ' ';
            }
        }
        EndGame = 0;
        TrueFlag = 0;
    }

    /// <summary>
    /// Runs one full game. It loops over the settings menu until 0 is entered, opens a start cell,
    /// then repeats Ask until EndGame is nonzero. It then reports the result and, if asked, resets
    /// progress and calls itself to replay the same board.
    /// </summary>
    public static void Game()
    {
        byte q; int x1, y1, turns;
        q = 5;
        writeln("Смотрите, настройки:");
        writeln(" 0 - давай мимо, ");
        writeln(" 1 - хочу другое поле, ");
        writeln(" 2 - может новые мины, ");
        writeln(" 3 - выберу вид клеток, ");
        writeln(" 4 - вернуть начальные");
        // The loop repeats until the input parses as a byte; it does not check the 0..4 range,
        // which the switch below handles through its default case.
        while (!TryRead(ref q, ""))
        {
            Write("Пожалуйста введите нормальное число от 0 до 4");
        }
        {
            // Each option rebuilds or resets the board and then the menu is shown again; 0 leaves
            // the loop and starts play.
            while (q != 0)
            {
                switch (q)
                {
                    case 0:
                        break;
                    case 1:
                        // The size is asked again while the current mine count does not fit in it,
                        // since IniMines would never finish.
                        do
                        {
                            writeln("Введите желаемый размер");
                            Read(ref xF);
                            Read(ref yF);
                            // The entered size is the playable area, and adding 1 turns it into
                            // array upper bounds. Example: 3 and 3 give xF=yF=4 and 9 cells, too
                            // few for 14 mines, so the size is asked again.
                            xF = xF + 1; yF = yF + 1;
                        } while (mines > (xF - 1) * (yF - 1));
                        Field = BuildTiles(xF, yF);
                        // ResetCheck here clears EndGame and TrueFlag; the cells are already fresh
                        // from BuildTiles.
                        ResetCheck(Field);
                        Field = IniMines(Field, mines);
                        break;
                    case 2:
                        ResetCheck(Field);
                        writeln("Поле сейчас ", xF-1,'х', yF - 1, " = ", (xF - 1) * (yF - 1), ". Лучше ставить мины после изменения поля");
                        do
                        {
                            writeln("Мин сейчас = ", mines, ". Введите желаемое количество мин ");
                            writeln("Я предлагаю ", (xF - 1) * (yF - 1) / 5d);
                            while (!TryRead(ref mines, "")) { writeln("Число, пажожда"); }
                        } while (!((mines > 0) & (mines < Round(xF*yF / 2d))));
                        // A new grid is built so the old mines are dropped before the new count is
                        // placed.
                        Field = BuildTiles(xF, yF);
                        Field = IniMines(Field, mines);
                        break;
                    case 3:
                        do
                        {
                            writeln("Вот какие типы сапёра есть: ", "3 - треугольники, ", "4 - квадраты, ", "6 - шестиугольники");
                            Read(ref gametype);
                            switch (gametype)
                            {
                                case 3:
                                    writeln("Выбраны треугольники");
                                    break;
                                case 4:
                                    writeln("Выбраны квадраты");
                                    break;
                                case 6:
                                    writeln("Выбраны шестиугольники");
                                    break;
                                default:
                                    Write("Выберите из данных, пожалуйста ");
                                    break;
                            }
                        } while (!((gametype == 3) | (gametype == 4) | (gametype == 6)));
                            // The grid is rebuilt with the current size and mine count, not the
                            // new variant's default density.
                            Field = BuildTiles(xF, yF);
                            Field = IniMines(Field, mines);
                            break;
                    case 4:
                            // BasicSet restores the default size and density of whichever gametype
                            // is current.
                            BasicSet();
                            break;
                    default:
                            Write("Дурак!");
                            break;
                }
                    writeln("0 - выход, 1 - новое поле, ", "2 - новые мины, 3 - вид клеток, ", "4 - вернуть начальные");
                    while (!TryRead(ref q, ""))
                    {
                        Write("Пожалуйста введите нормальное число от 0 до 4");
                    }
            }
                // x is 0 at this point on a replay, or when IniMines found no start cell. The scan
                // opens the first zero-count cell without a mine that it finds. If there is none,
                // no automatic click happens.
                if (x == 0)
                {
                    for (int x6 = 1; x6 <= xF - 1; x6++)
                    {
                        for (int y6 = 1; y6 <= yF - 1; y6++)
                        {
                            if (LookAround(x6, y6) == 0 && !Field[x6, y6].mine)
                            {
                                x = x6; y = y6; break;
                            }
                        }
                        // After the inner break this test ends the scan and opens the cell that
                        // was found.
                        if (x != 0) 
                        { 
                            Click(x, y);
                            break; 
                        }
                    }
                }
                else
                    Click(x, y);
                writeln("Играем!");
                writeln("Введите x y, ", "либо \"0\", если не хотите играть, ", "либо \"F\", чтобы сменить режим");
                // turns counts the moves Ask returns, including the one that ends the game.
                turns = 0;
                do
                {
                    Ask();
                    turns++;
                    TrueFlag = 0;
                    // Win test: every mine is flagged. Flags on empty cells do not add to
                    // TrueFlag, so they neither help nor block the win.
                    for (x1 = 1; x1 <= xF - 1; x1++)
                    {
                        for (y1 = 1; y1 <= yF - 1; y1++)
                        {
                            if ((Field[x1, y1].mine & Field[x1, y1].flag))
                                TrueFlag++;
                        }
                    }
                    if (TrueFlag == mines) EndGame = 1;
                } while (!(EndGame > 0));
            }
            // EndGame 3 (quit) prints neither message.
            if (EndGame == 1) writeln("!!Победа, а ты молодец!! ", "Понадобилось всего ", turns, " ходов");
            if (EndGame == 2) 
            {
                DrawLose(Field);
                writeln("   Проиграл :(");
                writeln("  Ну ты не расстраивайся. Ещё повезёт!");
            }
            writeln(" Cыграем ещё?");
            writeln("0 - нет, 1 - да ");
            // The replay answer is read into EndGame itself: any nonzero value replays and 0 ends.
            while (!TryRead(ref EndGame, ""))
            {
                writeln("Прошу ответить, будем играть? 0 = нет, 1 = да");
            }
            if (EndGame != 0)
            {
                // A replay keeps the same mines: ResetCheck clears progress, and x=0 makes the
                // next Game scan for its own start cell instead of reusing the last move.
                ResetCheck(Field);
                x = 0;
                Game();
            }
            else { Write("Всех благ!"); }
    }
}
