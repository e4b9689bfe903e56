/*
 * Each test starts from a freshly booted Batgirl minigame and plays it only through the host, by
 * clicking named buttons, moving and pressing the mouse, and letting time pass. It then checks
 * state on BatgirlMinigame.Instance, GameTracker and the puzzle pieces, along with the scene text
 * that Host.Show returns. Pieces are looked up in the scene on every call, and world positions are
 * turned into screen pixels through the main camera so that the mouse lands on them. Every test
 * ends by asserting that m_errors is empty.
 */
using GARVETEC.Minigames.Batgirl;

namespace GARVETEC.Tests
{
    /// <summary>
    /// The Batgirl jigsaw through the host: puzzle select on the splash, pieces dragged with the
    /// mouse from the tray onto the board, the hint, the great job and the level complete.
    /// </summary>
    public class BatgirlTests : GameTest
    {
        public BatgirlTests()
        {
            // The first test asserts the splash dialog right after this, so a new boot must land
            // on puzzle select; that test also boots a second time to read back saved progress.
            BootMinigame(Character.Batgirl);
        }

        /// <summary>Chooses the puzzle, closes the tutorial and waits out the countdown.</summary>
        static void StartPuzzle(string button)
        {
            // The splash must be showing before the click and gone after it, which proves the
            // click actually chose a puzzle.
            Assert.Contains("BatgirlMinigameSplashDialog", Host.Show());
            Assert.True(Host.Click(button));
            Assert.DoesNotContain("BatgirlMinigameSplashDialog", Host.Show());
            Assert.True(Host.Click("BatgirlTutorialPanel/ContinueButton"));
            // Pieces only respond once MinigameStarted is true, so this waits up to 10 seconds for
            // the countdown to end.
            Assert.True(WaitFor(() => BatgirlMinigame.Instance.MinigameStarted, 10f));
        }

        static PuzzlePiece[] Pieces()
        {
            // The scene is scanned fresh on each call, so the results reflect pieces created or
            // changed since the last call.
            return UnityEngine.Object.FindObjectsOfType<PuzzlePiece>();
        }

        /// <summary>The unsolved piece in front (the mouse picks the nearest collider).</summary>
        static PuzzlePiece FrontPiece()
        {
            // First throws when no unsolved piece is left, so callers ask only at the start or
            // while Any finds one unsolved.
            return Pieces().Where(p => !p.Solved).OrderBy(p => p.transform.position.z).First();
        }

        static Vector3 Screen(Vector3 world)
        {
            // The result is in screen pixels with depth in z; Host.Move uses only x and y.
            return Camera.main.WorldToScreenPoint(world);
        }

        /// <summary>Mouse down on the piece, moves to the point (screen pixels), mouse up.</summary>
        static void DragPiece(PuzzlePiece piece, Vector3 to)
        {
            // The press starts at the piece's centre so that it hits the piece's collider, and the
            // midpoint step makes the move a drag rather than a jump.
            Vector3 from = Screen(piece.transform.position);
            Host.Move(from.x, from.y);
            Host.Down();
            Host.Move((from.x + to.x) / 2f, (from.y + to.y) / 2f);
            Host.Move(to.x, to.y);
            Host.Up();
            // Half a second passes so the drop, the snap or the return has taken effect before the
            // caller checks.
            Host.Wait(0.5f);
        }

        [Fact]
        public void FirstPuzzleSolvedPaysTheTimeBonusAndUnlocksTheSecond()
        {
            // On a fresh save only the first of the three puzzles can be played.
            Assert.Contains("BatgirlMinigameSplashDialog: \"Play 1\" \"Locked\" \"Locked\"", Host.Show());
            StartPuzzle("Puzzle1");
            Assert.Equal(1, BatgirlMinigame.Instance.CurrentLevel);
            Assert.Equal(4, Pieces().Length);
            Assert.All(Pieces(), p => Assert.False(p.Placed));

            int placed = 0;
            while (Pieces().Any(p => !p.Solved))
            {
                PuzzlePiece piece = FrontPiece();
                // The slot is the world position of the piece's correct column and row.
                Vector3 slot = BatgirlMinigame.Instance.GridToWorldPosition(piece.CorrectCol, piece.CorrectRow);
                // Near the slot is enough: the piece snaps onto it.
                DragPiece(piece, Screen(slot) + new Vector3(30f, -25f, 0f));
                placed++;
                Assert.True(piece.Solved);
                Assert.Equal(slot.x, piece.transform.position.x, 3);
                Assert.Equal(slot.y, piece.transform.position.y, 3);
                // Each placed piece adds 50 points, so the score runs 50, 100, 150, 200.
                Assert.Equal(50 * placed, BatgirlMinigame.Instance.Score);
                Assert.Contains("sfx_puzzle_piece_place_2", Host.Show());
            }
            Assert.Equal(4, placed);
            float timeBonus = BatgirlMinigame.Instance.TimeBonusLeft;
            // The bonus is still running when the last piece lands, so it sits strictly inside the
            // minute.
            Assert.InRange(timeBonus, 1f, 59f);

            Assert.True(WaitFor(() => Host.Show().Contains("GreatJobPanel"), 2f));
            Assert.DoesNotContain("BatgirlMinigameUiPanel", Host.Show());
            Assert.True(WaitFor(() => Host.Show().Contains("BatgirlLevelCompletePanel"), 3f));
            Host.Wait(0);
            Assert.True(BatgirlMinigame.Instance.TimeBonusLeft > 0f);

            // Minigame tokens plus the time bonus; the counter first drops by them, then each
            // shield that lands counts one back up.
            int earned = Config.Instance.GameConfig.NumTokensPerMinigame + BatgirlMinigame.TimeBonusTokenYield;
            // The tracker holds the full total at once, while the panel's counter below starts at
            // "0" and only climbs as the shields arrive.
            Assert.Equal(earned, GameTracker.Instance.NumTokens);
            Assert.Equal("+5", TextAt("BatgirlLevelCompletePanel/TimeBonus/Value"));
            Assert.Equal(earned.ToString(), TextAt("BatgirlLevelCompletePanel/TokensWon"));
            Text tokens = Host.Find("BatgirlLevelCompletePanel/TokensWidget/Tokens").GetComponent<Text>();
            Assert.Equal("0", tokens.text);
            Assert.True(WaitFor(() => UnityEngine.Object.FindObjectsOfType<HorizontalArcLerp>().Length > 0, 2f));
            Assert.True(WaitFor(() => tokens.text == earned.ToString(), 6f));
            // No arc movers are left once the counter shows the full total.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<HorizontalArcLerp>());
            // 4 pieces times 50 points gives 200, which is also stored as the best score.
            Assert.Equal("200", TextAt("BatgirlLevelCompletePanel/ScoreNumber"));
            Assert.Equal(200, GameTracker.Instance.GetMinigameBestScore(MinigameType.Batgirl));
            Assert.Equal(2, GameTracker.Instance.GetMinigameStats(MinigameType.Batgirl).LevelsUnlocked);

            // Saved: a fresh start offers the second puzzle.
            BootMinigame(Character.Batgirl);
            // The unlock survives the reboot, so it was saved and not only held in memory.
            Assert.Equal(2, GameTracker.Instance.GetMinigameStats(MinigameType.Batgirl).LevelsUnlocked);
            Assert.Contains("BatgirlMinigameSplashDialog: \"Play 1\" \"Play 2\" \"Locked\"", Host.Show());
            Assert.True(Host.Find("Puzzle2").GetComponent<Button>().interactable);
            Assert.Empty(m_errors);
        }

        [Fact]
        public void PieceDroppedFarFromItsSlotGoesBackAndTheHintPlacesOne()
        {
            StartPuzzle("Puzzle1");
            PuzzlePiece piece = FrontPiece();
            Vector3 trayPosition = piece.transform.position;

            // (100, 650) pixels is away from every slot, so the piece goes back to where it lay in
            // the tray.
            DragPiece(piece, new Vector3(100f, 650f, 0f));
            Assert.False(piece.Placed);
            Assert.False(piece.Solved);
            Assert.Equal(trayPosition.x, piece.transform.position.x, 3);
            Assert.Equal(trayPosition.y, piece.transform.position.y, 3);
            Assert.Equal(0, BatgirlMinigame.Instance.Score);

            // The hint puts one piece in its place, for no points, then waits out its cooldown.
            Button hint = Host.Find("BatgirlMinigameUiPanel/HintButton").GetComponent<Button>();
            // The hint is free: the score stays 0 after exactly one piece is solved.
            Assert.True(Host.Click("BatgirlMinigameUiPanel/HintButton"));
            Host.Wait(0.5f);
            PuzzlePiece hinted = Pieces().Single(p => p.Solved);
            Vector3 slot = BatgirlMinigame.Instance.GridToWorldPosition(hinted.CorrectCol, hinted.CorrectRow);
            Assert.Equal(slot.x, hinted.transform.position.x, 3);
            Assert.Equal(slot.y, hinted.transform.position.y, 3);
            Assert.Equal(0, BatgirlMinigame.Instance.Score);
            Assert.False(hint.interactable);
            // During the cooldown the button is not interactable, so Host.Click reports false.
            Assert.False(Host.Click("BatgirlMinigameUiPanel/HintButton"));
            // The cooldown ends within 16 seconds, and the hint has not placed a second piece.
            Assert.True(WaitFor(() => hint.interactable, 16f));
            Assert.Single(Pieces(), p => p.Solved);
            Assert.Empty(m_errors);
        }

        [Fact]
        public void PieceDroppedOnASolvedOneSendsItBackWithItsPoints()
        {
            StartPuzzle("Puzzle1");
            PuzzlePiece solved = FrontPiece();
            Vector3 slot = Screen(BatgirlMinigame.Instance.GridToWorldPosition(solved.CorrectCol, solved.CorrectRow));
            // The piece is dropped exactly on the centre of its slot and earns 50.
            DragPiece(solved, slot);
            Assert.True(solved.Solved);
            Assert.Equal(50, BatgirlMinigame.Instance.Score);

            PuzzlePiece other = FrontPiece();
            // Dropping a second piece on an occupied slot undoes both: the first piece is sent
            // back and its 50 points are taken off, so the score returns to 0.
            DragPiece(other, slot);
            Assert.False(solved.Solved);
            Assert.False(solved.Placed);
            Assert.False(other.Solved);
            Assert.Equal(0, BatgirlMinigame.Instance.Score);
            Assert.Empty(m_errors);
        }

        [Fact]
        public void LockedPuzzleRefusesToStart()
        {
            // The lock overlay is active and the Puzzle2 button is disabled before any click is
            // tried.
            Assert.True(Host.Find("Puzzle2/Lock").activeSelf);
            Assert.False(Host.Find("Puzzle2").GetComponent<Button>().interactable);
            Assert.False(Host.Click("Puzzle3"));
            Assert.False(Host.Click("Puzzle2"));
            Host.Wait(0.5f);
            Assert.Contains("BatgirlMinigameSplashDialog", Host.Show());
            Assert.DoesNotContain("BatgirlTutorialPanel", Host.Show());
            // No puzzle was loaded, so no definition is set and no pieces exist.
            Assert.Null(BatgirlMinigame.Instance.PuzzleDefinition);
            Assert.Empty(Pieces());
            Assert.Empty(m_errors);
        }
    }
}
