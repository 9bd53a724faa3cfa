using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

// The game keeps its state in static fields and talks through the global Console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Soliter.Tests;

public class SoliterTests
{
    /// <summary>
    /// Lays a field of rows x cols playable cells of the given shape with mines on the given cells.
    /// </summary>
    private static void Lay(byte shape, int rows, int cols, params int[] mineCells)
    {
        Soliter.gametype = shape;
        Soliter.xF = rows + 1;
        Soliter.yF = cols + 1;
        Soliter.Field = Soliter.BuildTiles(Soliter.xF, Soliter.yF);
        for (int i = 0; i < mineCells.Length; i += 2)
        {
            Soliter.Field[mineCells[i], mineCells[i + 1]].mine = true;
        }
        Soliter.mines = mineCells.Length / 2;
        Soliter.gamemode = 0;
        Soliter.EndGame = 0;
        Soliter.x = 0;
        Soliter.y = 0;
    }

    /// <summary>
    /// Runs the action on the typed input and returns what it printed.
    /// </summary>
    private static string Play(string input, Action action)
    {
        StringWriter output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        action();
        return output.ToString();
    }

    private static int MineCount()
    {
        int n = 0;
        foreach (box cell in Soliter.Field)
        {
            if (cell.mine)
            {
                n++;
            }
        }
        return n;
    }

    private static int Occurrences(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void StartLaysTheDefaultHexField()
    {
        Soliter.gametype = 6;
        string output = Play("", Soliter.BasicSet);

        Assert.Equal(8, Soliter.xF);
        Assert.Equal(11, Soliter.yF);
        Assert.Equal(18, MineCount());
        Assert.Contains("размер = 7 10 это 70", output);
        Assert.Contains("мин 18", output);
    }

    [Fact]
    public void MenuSetsSizeAndMineCountAndReasksOnBadInput()
    {
        Lay(4, 3, 3, 1, 1, 3, 3);
        // A 1x1 field cannot hold the 2 mines, so the size is asked again instead of hanging.
        string output = null;
        Assert.True(Task.Run(() => output = Play("q 7 1 1 1 5 6 2 x 0 100 3 0 0 0", Soliter.Game))
            .Wait(TimeSpan.FromSeconds(30)));

        Assert.Contains("Пожалуйста введите нормальное число", output);
        Assert.Contains("Дурак!", output);
        Assert.Equal(2, Occurrences(output, "Введите желаемый размер"));
        Assert.Equal(6, Soliter.xF);
        Assert.Equal(7, Soliter.yF);
        Assert.Contains("Число, пажожда", output);
        Assert.Equal(3, Occurrences(output, "Введите желаемое количество мин"));
        Assert.Equal(3, Soliter.mines);
        Assert.Equal(3, MineCount());
    }

    [Fact]
    public void MenuSetsShapeAndRestoresDefaults()
    {
        Lay(6, 3, 3, 1, 1);
        string output = Play("3 5 4 4 0 0 0", Soliter.Game);

        Assert.Contains("Выберите из данных", output);
        Assert.Contains("Выбраны квадраты", output);
        Assert.Equal(4, Soliter.gametype);
        Assert.Equal(8, Soliter.xF);
        Assert.Equal(14, MineCount());
        Assert.Contains("режим 4", output);
    }

    /// <summary>
    /// One mine; the dug cell touches it only by another shape's rule, so it shows '.' and the fill
    /// spreads until a neighbour by this shape's rule shows 1. The mine stays hidden.
    /// </summary>
    [Theory]
    [InlineData(3, 2, 4, 1, 4, 2, 4, 1, 3, "/ 1\\")]
    [InlineData(4, 3, 3, 3, 3, 1, 1, 2, 2, "| 1 |")]
    [InlineData(6, 3, 3, 2, 2, 1, 1, 1, 2, "| 1 |")]
    public void DiggingFloodFillsByTheShapesNeighbourRule(byte shape, int rows, int cols, int mineX, int mineY,
        int digX, int digY, int oneX, int oneY, string drawnOne)
    {
        Lay(shape, rows, cols, mineX, mineY);
        string output = Play($"{digX} {digY}", () => { Soliter.Ask(); Soliter.DrawGame(Soliter.Field); });

        Assert.Equal('.', Soliter.Field[digX, digY].show);
        Assert.Equal('1', Soliter.Field[oneX, oneY].show);
        Assert.False(Soliter.Field[mineX, mineY].chek);
        Assert.Equal(0, Soliter.EndGame);
        Assert.Contains(drawnOne, output);
    }

    [Fact]
    public void FlagIsSetAndTakenOffAndTheCounterFollows()
    {
        Lay(4, 3, 3, 3, 3);
        string output = Play("1 1 F 3 3 3 3", () =>
        {
            Soliter.Ask();
            Soliter.Ask();
            Soliter.Ask();
            Soliter.DrawGame(Soliter.Field);
        });

        Assert.Contains("Теперь флаги ставишь ^", output);
        Assert.Contains("|^\\ |", output);
        // The flag cancels the mine in the count that the revealed cell beside it shows.
        Assert.Contains("  2|| . | . | . |", output);
        Assert.Contains("Cчётчик мин = 0 ^", output);
        Assert.False(Soliter.Field[3, 3].flag);
        Assert.False(Soliter.Field[3, 3].chek);
        Assert.EndsWith("Cчётчик мин = 1 ^" + Environment.NewLine, output);
    }

    [Fact]
    public void MoveOnARevealedCellOrOutsideTheFieldIsRefused()
    {
        Lay(4, 3, 3, 3, 3);
        string output = Play("1 1 9 9 2 2 3 3", () => { Soliter.Ask(); Soliter.Ask(); });

        Assert.Equal(2, Occurrences(output, "Было проверено или вне границ"));
        Assert.Equal(2, Soliter.EndGame);
    }

    [Fact]
    public void FlaggingEveryMineWins()
    {
        Lay(4, 3, 3, 1, 1, 3, 3);
        string output = Play("0 F 1 1 3 3 0", Soliter.Game);

        Assert.Contains("!!Победа, а ты молодец!! Понадобилось всего 2 ходов", output);
    }

    [Theory]
    [InlineData(3, 2, 4, 2, 4, "/X \\")]
    [InlineData(4, 3, 3, 3, 3, " X |")]
    [InlineData(6, 3, 3, 2, 2, "|X  |")]
    public void DiggingAMineLosesAndShowsTheMines(byte shape, int rows, int cols, int mineX, int mineY, string drawnMine)
    {
        Lay(shape, rows, cols, mineX, mineY);
        string output = Play($"0 {mineX} {mineY} 0", Soliter.Game);

        Assert.Contains("Тут была мина, проиграно.", output);
        Assert.Contains(drawnMine, output);
        Assert.Contains("Проиграл :(", output);
    }

    [Fact]
    public void QuitThenReplayOnTheSameMinesThenEnd()
    {
        Lay(4, 3, 3, 1, 1, 3, 3);
        string output = Play("0 0 1 0 0 0", Soliter.Game);

        Assert.Equal(2, Occurrences(output, "Очень жаль."));
        Assert.Equal(2, Occurrences(output, "Смотрите, настройки:"));
        Assert.EndsWith("Всех благ!", output);
        Assert.Equal(2, MineCount());
        Assert.True(Soliter.Field[1, 1].mine && Soliter.Field[3, 3].mine);
    }

    [Fact]
    public void OpeningMoveDigsNoMineAndNoStaleCell()
    {
        // Neither hex mine counts the other as a neighbour, so both have a zero count.
        Lay(6, 3, 3, 1, 1, 2, 2);
        Soliter.Field = Soliter.IniMines(Soliter.Field, 0);
        Play("0 0 0", Soliter.Game);

        Assert.False(Soliter.Field[1, 1].chek);
        Assert.False(Soliter.Field[2, 2].chek);
        Assert.True(Soliter.Field[3, 3].chek);

        // A 5x5 field full of mines has no start cell, and the old field's start cell lies outside it.
        Lay(4, 7, 10);
        Soliter.x = 7;
        Soliter.y = 2;
        Soliter.mines = 25;
        string output = Play("1 5 5 0 0 0", Soliter.Game);

        Assert.EndsWith("Всех благ!", output);
    }
}
