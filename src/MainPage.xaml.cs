/*
 * Runs a grid puzzle in which the player fills cells with digits and a connected group of equal
 * digits gets a thick outline once it has as many cells as its digit. The constructor builds a
 * fixed pool of cell buttons, separator lines and digit tiles once, and intialize_design then lays
 * out a board of width x height from that pool. A puzzle comes from a pair of text lines (givens,
 * solution) in a resource; givens are shown as disabled cells. Each edit goes through
 * stack_puzzle, which records an undo snapshot and calls refreshing_line to redraw borders by
 * flood-filling each filled cell's group. Many methods share the fields i, j, k, cnt and bind, so
 * no caller can rely on them keeping their values across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.IO;
using System.Windows.Threading;
using System.Windows.Media.Imaging;

namespace numberblock
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// i, j, k and cnt are loop and counter fields shared by most methods; count_connected_ind
        /// and stack_puzzle both overwrite k, and refresh_line overwrites i and cnt.
        /// </summary>
        int i, j,k, cnt;
        bool flag,wflag;
        Button[] but;
        Line[] line;
        /// <summary>
        /// lrcnt counts how many reasons currently make each separator thick; a line goes back to
        /// 0.5 only when its count drops to zero.
        /// </summary>
        int[] lrcnt;
        /// <summary>
        /// lineno[a, b] holds the index in line of the thin separator between cell a and its right
        /// or lower neighbour b, so a &lt; b always; only those pairs are filled, and callers pass
        /// the smaller index first.
        /// </summary>
        int[,] lineno;
        List<int>[] bline;
        double btop, bleft;
        Button tmp_but;
        int max_width, max_height, max_line,width,height;
        Rectangle[] rect;
        ImageBrush img;
        Brush brush;
        /// <summary>
        /// bind is the index of the cell being edited or checked, and refresh_line and
        /// change_thickness read its digit through but[bind]. numcnt is how many digit tiles are
        /// shown.
        /// </summary>
        int numcnt, dircnt, size, bind,fij;
        /// <summary>
        /// cind collects the cells of the group found by the last flood fill, and cfind marks the
        /// cells already visited in it.
        /// </summary>
        List<int> cind;
        bool[] cfind;
        Random rnd;
        /// <summary>
        /// kflag is false only while a keyboard action runs; fflag records whether the first puzzle
        /// has been dealt after leaving the start page.
        /// </summary>
        bool kflag,fflag;
        int[] gleft;
        int[] grcnt;
        int undo_cnt, redo_cnt, gcnt;
        /// <summary>
        /// gbox holds the givens of the current puzzle (0 for a blank) and sbox its solution, one
        /// digit per cell in row-major order.
        /// </summary>
        int[] gbox;
        int[] rbox;
        int[] sbox;
        /// <summary>
        /// undo_box and undo_col hold one snapshot per row: the digit of each cell and its text
        /// brush.
        /// </summary>
        int[,] undo_box;
        Brush[,] undo_col;
        StreamResourceInfo sri = null;
        StreamReader sr;
        /// <summary>
        /// idata holds the lines of easy.txt; each even line holds givens, and the odd line after
        /// it holds that puzzle's solution.
        /// </summary>
        String[] idata=new String[210];
        DispatcherTimer clk;
        TimeSpan curtime;
        public MainPage()
        {
            InitializeComponent();
            rnd = new Random();
            cind = new List<int>();
            tmp_but = new Button();
            // The pool is built for the largest 14 x 14 board; intialize_design later shows only
            // width x height of it.
            max_width = 14;
            max_height = 14;
            max_line = 400;
            line = new Line[max_line];
            lrcnt = new int[max_line];
            lineno = new int[max_height * max_width, max_height * max_width];
            but = new Button[max_height * max_width];
            cfind = new bool[max_height * max_width];
            bline = new List<int>[max_height * max_width];
            gleft=new int[max_height * max_width];
            grcnt=new int[max_height * max_width];
            gbox = new int[max_height * max_width];
            rbox = new int[max_height * max_width];
            sbox = new int[max_height * max_width];
            undo_box = new int[1000, max_height * max_width];
            undo_col = new Brush[1000, max_height * max_width];
            cnt = 0;
            // The pool is numbered row by row here; intialize_design reuses the first width*height
            // buttons with index = row * width + column.
            for (i = 0; i < max_height; i++)
            {
                for (j = 0; j < max_width; j++)
                {
                    rbox[cnt]=cnt;
                        but[cnt] = new Button();
                        but[cnt].Height = 40;
                        but[cnt].Width = 40;
                        but[cnt].Style = (Style)Application.Current.Resources["buttonstyle"];
                        but[cnt].FontSize = 25;
                        but[cnt].FontWeight = FontWeights.Bold;
                        LayoutRoot.Children.Add(but[cnt]);
                        // The "but" prefix is three characters long, so Name.Substring(3)
                        // elsewhere recovers the cell index.
                        but[cnt].Name = "but" + cnt;
                        but[cnt].MouseEnter += new MouseEventHandler(cell_MouseEnter);
                        but[cnt].MouseLeave += new MouseEventHandler(cell_MouseLeave);
                        but[cnt].Click += new RoutedEventHandler(cell_Click);
                        but[cnt].Background = new SolidColorBrush(Colors.White);
                        but[cnt].Cursor = Cursors.Hand;
                        bline[cnt] = new List<int>();
                        cnt++;
                    
                }
            }
            // All separator lines are created once here; intialize_design hides and repositions
            // them but never adds new ones.
            for (i = 0; i < max_line; i++)
            {
                line[i] = new Line();
                LayoutRoot.Children.Add(line[i]);
                line[i].StrokeThickness = 0.5;
                line[i].Fill = new SolidColorBrush(Colors.Black);
                line[i].Stroke = new SolidColorBrush(Colors.Black);
            }
            // Index 0 is left empty so that rect[n] is the tile for digit n; its name "num" + n
            // lets Substring(3) return the digit.
            rect = new Rectangle[10];
            for (i = 1; i < 10; i++)
            {
                rect[i] = new Rectangle();
                rect[i].Height = 32;
                rect[i].Width = 32;
                rect[i].Name = "num" + i;
                rect[i].MouseLeftButtonDown += new MouseButtonEventHandler(number_MouseLeftButtonDown);
                rect[i].MouseEnter += new MouseEventHandler(number_MouseEnter);
                rect[i].MouseLeave += new MouseEventHandler(number_MouseLeave);
                img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("images/" + i + ".png", UriKind.Relative));
                rect[i].Fill = img;
                nstack.Children.Add(rect[i]);
                 rect[i].Cursor = Cursors.Hand;
            }
            KeyDown += new KeyEventHandler(MainPage_KeyDown);
            kflag = true;
            width = 9;
            height = 9;
            // true skips generate_puzzle, because idata is not loaded until fetch_puzzle runs on
            // the next line; the first puzzle is dealt from gamestart_MouseLeftButtonDown.
            intialize_design(true);
            fetch_puzzle();
            curtime = TimeSpan.Zero;
            clk = new DispatcherTimer();
            clk.Interval = TimeSpan.FromSeconds(1);
            clk.Tick += new EventHandler(clk_Tick);
            mmove.Volume = 400;
            startpage.IsOpen = true;
            
        }
        void cell_Click(object sender, RoutedEventArgs e)
        {
            playsound();
            // The chooser opens 20 px right of the cell's left edge and is centred on the cell
            // vertically: with 9 tiles of 32 px it starts 144 px above the cell's middle (top +
            // 25).
            numsel.HorizontalOffset = (double)(sender as Button).GetValue(Canvas.LeftProperty) + 20;
            numsel.VerticalOffset = (double)(sender as Button).GetValue(Canvas.TopProperty) + 25 - (numcnt * 32) / 2;
            tmp_but = (sender as Button);
            // Choosing a cell resets any red error colouring on it.
            tmp_but.Foreground = new SolidColorBrush(Colors.Black);
            bind = Convert.ToInt32(tmp_but.Name.Substring(3));
            // A filled cell is emptied at once and the change is recorded, so Undo can bring back
            // the old digit and the pick starts from an empty cell.
            if (tmp_but.Content.ToString() != "")
            {
                tmp_but.Content = "";
                stack_puzzle();
            }
            numsel.IsOpen = true;
        }
        void cell_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Button).Background = new SolidColorBrush(Colors.White);
        }
        /// <summary>
        /// Entering any cell closes an open digit chooser and highlights that cell until the
        /// pointer leaves.
        /// </summary>
        void cell_MouseEnter(object sender, MouseEventArgs e)
        {
            numsel.IsOpen = false;
            (sender as Button).Background = new SolidColorBrush(Colors.LightGray);
        }
        /// <summary>
        /// Every board cell must be filled and match sbox; the first empty or wrong cell ends the
        /// check. On success the clock stops and the game-over popup opens.
        /// </summary>
        void check_win()
        {
            for (i = 0; i < size; i++)
            {
                if (but[i].Content.ToString() == "")
                    return;
                if (Convert.ToInt32(but[i].Content.ToString()) != sbox[i])
                    return;
            }
            clk.Stop();
            gameover.IsOpen = true;
            
        }
        void number_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            playsound();
            numsel.IsOpen = false;
            // The digit comes from the tile name ("num7" gives "7") and is written into the cell
            // picked in cell_Click.
            tmp_but.Content = (sender as Rectangle).Name.Substring(3);
            // bind is set again from tmp_but because the stack_puzzle call in cell_Click runs
            // refreshing_line, which leaves bind at the last filled cell it checked.
            bind = Convert.ToInt32(tmp_but.Name.Substring(3));
            // Recording also redraws borders; if the new digit makes its group larger than the
            // digit, refreshing_line removes it and takes one undo step.
            stack_puzzle();
            check_win();

        }
        void number_MouseEnter(object sender, MouseEventArgs e)
        {
            img = new ImageBrush();
            // Hovering shows the highlighted image, e.g. images/7o.png for num7; MouseLeave
            // restores images/7.png.
            img.ImageSource = new BitmapImage(new Uri("images/" + (sender as Rectangle).Name.Substring(3) + "o.png", UriKind.Relative));
            (sender as Rectangle).Fill = img;
        }
        void number_MouseLeave(object sender, MouseEventArgs e)
        {
            img = new ImageBrush();
            img.ImageSource = new BitmapImage(new Uri("images/" + (sender as Rectangle).Name.Substring(3) + ".png",UriKind.Relative));
            (sender as Rectangle).Fill = img;
        }
        /// <summary>
        /// Lays out the first width x height cells and their separators centred in a 500 px square
        /// and shows one tile per usable digit; with f false it then deals a puzzle.
        /// </summary>
        void intialize_design(bool f)
        {
            size = width * height;
            // The smaller board side is clamped to 3..9: a 9 x 9 board gives 9 tiles and a 2 x 5
            // board gives 3.
            numcnt = Math.Min(Math.Max(Math.Min(height, width), 3), 9);
            // Cells are 38.5 px apart, so a 9 x 9 board spans 9*38 + 7.5 = 349.5 px and starts
            // (500 - 349.5) / 2 = 75.25 px from the top and left.
            btop = (500 - (height * 38 + 7.5)) / 2;
            bleft = (500 - (width * 38 + 7.5)) / 2;
            double left, top = btop + 1;
            cnt = 0;
            fij = width + 1;
            // Hiding the whole pool first removes cells and lines left over from a larger previous
            // board.
            for (i = 0; i < max_width * max_height; i++) { but[i].Visibility = Visibility.Collapsed; but[i].Content = ""; }
            for (i = 0; i < max_line; i++) line[i].Visibility = Visibility.Collapsed;
             k = 0;
             for (i = 0; i < height; i++)
            {
                left = bleft + 1;
                for (j = 0; j < width; j++)
                {
                    but[cnt].Visibility = Visibility.Visible;
                    Canvas.SetLeft(but[cnt], left);
                    left += 38.5;
                    Canvas.SetTop(but[cnt], top);
                    // Each cell adds a top edge in the first row and a left edge in the first
                    // column, then a right and a bottom edge. Outer edges are thick (2); interior
                    // ones are thin (0.5) and registered in lineno. A 9 x 9 board uses 9 + 9 +
                    // 81*2 = 180 lines.
                    if (i == 0)
                    {
                        line[k].X1 = (double)(but[cnt].GetValue(Canvas.LeftProperty)) - 2;
                        line[k].X2 = line[k].X1 + 40;
                        line[k].Y1 = (double)(but[cnt].GetValue(Canvas.TopProperty)) - 2;
                        line[k].Y2 = line[k].Y1;
                        line[k].StrokeThickness = 2;
                        line[k].Visibility = Visibility.Visible;
                        k++;
                    }
                    if (j == 0)
                    {
                        line[k].X1 = (double)(but[cnt].GetValue(Canvas.LeftProperty)) - 2;
                        line[k].X2 = line[k].X1;
                        line[k].Y1 = (double)(but[cnt].GetValue(Canvas.TopProperty)) - 2;
                        line[k].Y2 = line[k].Y1 + 40;
                        line[k].StrokeThickness = 2;
                        line[k].Visibility = Visibility.Visible;
                        k++;
                    }
                    if (j == width - 1)
                    {
                        line[k].X1 = (double)(but[cnt].GetValue(Canvas.LeftProperty)) + 38;
                        line[k].X2 = line[k].X1;
                        line[k].Y1 = (double)(but[cnt].GetValue(Canvas.TopProperty)) - 2;
                        line[k].Y2 = line[k].Y1 + 40;
                        line[k].StrokeThickness = 2;
                        line[k].Visibility = Visibility.Visible;
                        k++;
                    }
                    else
                    {
                        line[k].X1 = (double)(but[cnt].GetValue(Canvas.LeftProperty)) + 38;
                        line[k].X2 = line[k].X1;
                        line[k].Y1 = (double)(but[cnt].GetValue(Canvas.TopProperty)) - 0.5;
                        line[k].Y2 = line[k].Y1 + 38.5;
                        line[k].StrokeThickness =0.5;
                        line[k].Visibility = Visibility.Visible;
                        // Registered under (left cell, right cell) so that clear_lines and
                        // change_thickness can find the separator of a horizontal pair.
                        lineno[i * width + j, i * width + j + 1] = k;
                        k++;
                    }
                    if (i == height - 1)
                    {
                        line[k].X1 = (double)(but[cnt].GetValue(Canvas.LeftProperty)) - 2;
                        line[k].X2 = line[k].X1 + 40;
                        line[k].Y1 = (double)(but[cnt].GetValue(Canvas.TopProperty)) + 38;
                        line[k].Y2 = line[k].Y1;
                        line[k].StrokeThickness = 2;
                        line[k].Visibility = Visibility.Visible;
                        k++;
                    }
                    else
                    {
                        line[k].X1 = (double)(but[cnt].GetValue(Canvas.LeftProperty)) - 0.5;
                        line[k].X2 = line[k].X1 + 38.5;
                        line[k].Y1 = (double)(but[cnt].GetValue(Canvas.TopProperty)) + 38;
                        line[k].Y2 = line[k].Y1;
                        line[k].StrokeThickness = 0.5;
                        line[k].Visibility = Visibility.Visible;
                        lineno[i * width + j, (i + 1) * width + j] = k;
                        k++;
                    }
                    cnt++;
                }
                top += 38.5;
            }
            // Only tiles 1..numcnt stay visible; index 0 is never created.
            for (i = 1; i < 10; i++)
                rect[i].Visibility = Visibility.Collapsed;
            for (i = 1; i <= numcnt; i++)
                rect[i].Visibility = Visibility.Visible;
            if (!f)
                generate_puzzle();
        }
        void clk_Tick(object sender, EventArgs e)
        {
            // Adds one second per tick and shows the total as hh:mm:ss.
            curtime = curtime.Add(new TimeSpan(0, 0, 1));
            gtimer.Text = String.Format("{0:00}:{1:00}:{2:00}", curtime.Hours, curtime.Minutes, curtime.Seconds);
        }
        /// <summary>
        /// Deals a random stored puzzle: it clears the board, fills and locks the givens, resets
        /// undo so the first snapshot is the dealt puzzle, and restarts the timer from zero.
        /// </summary>
        void generate_puzzle()
        {
            clear_puzzle();
            cnt = rnd.Next(0, 100);
            cnt *= 2;
            
                for (k = 0; k < idata[cnt].Length; k++)
                {
                    // Each character is one cell's digit; the loop is bounded by the line's
                    // length, not by size.
                    gbox[k] = Convert.ToInt32(idata[cnt].Substring(k, 1));
                    sbox[k] = Convert.ToInt32(idata[cnt + 1].Substring(k, 1));
                }
            for (int d = 0; d < size; d++)
            {
                // Zero marks a blank; nonzero givens are shown and disabled so they cannot be
                // clicked.
                if (gbox[d] != 0)
                {
                    but[d].Content = gbox[d].ToString();
                    but[d].IsEnabled = false;
                }
            }
            // Resetting after the givens are placed makes the next stack_puzzle write slot 1, so
            // Undo never goes back past the givens.
            intialise_undo_redo();
            stack_puzzle();
            curtime = TimeSpan.Zero;
            gtimer.Text = String.Format("{0:00}:{1:00}:{2:00}", curtime.Hours, curtime.Minutes, curtime.Seconds);
            clk.Start();
        }
        /// <summary>
        /// Reloads the puzzle resource and deals a new puzzle from it.
        /// </summary>
        void blevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            fetch_puzzle();
            generate_puzzle();
        }
        /// <summary>
        /// Resets every interior separator of the board to thin and zeroes its lrcnt; outer borders
        /// have no lineno entry and keep their thickness.
        /// </summary>
        void clear_lines()
        {
            for (i = 0; i < size; i++) 
                bline[i].Clear();
            for (i = 0; i < height; i++)
            {
                for (j = 0; j < width; j++)
                {
                    if (i != height-1)
                    {
                        
                        // lineno only has entries for a lower or right neighbour, so the last row
                        // and the last column skip those lookups.
                        k= lineno[i * width + j, (i+1) * width + j];
                        line[k].StrokeThickness = 0.5;
                        line[k].Visibility = Visibility.Visible;
                        lrcnt[k] = 0;
                    }
                    if (j != width-1)
                    {
                        k = lineno[i * width + j, i*width + j + 1];
                        line[k].StrokeThickness = 0.5;
                        line[k].Visibility = Visibility.Visible;
                        lrcnt[k] = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Empties and enables every board cell and restores black text; generate_puzzle refills
        /// gbox afterwards. The snapshot pushed here is dropped when generate_puzzle resets undo
        /// again.
        /// </summary>
        void clear_puzzle()
        {
            
            dircnt = 0;
            for (i = 0; i < size; i++)
            {   
                but[i].Foreground = new SolidColorBrush(Colors.Black);
                but[i].IsEnabled = true;
                gbox[i] = i;
                but[i].Content = "";
            }
            clear_lines();
            intialise_undo_redo();
            stack_puzzle();
        }
        void fetch_puzzle()
        {
            sri = Application.GetResourceStream(new Uri("easy.txt", UriKind.Relative));
            sr = new StreamReader(sri.Stream);
            for (i = 0; i < 202; i++)
                idata[i] = sr.ReadLine();
            sr.Close();
        }
        void MainPage_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl with Shift or Alt does nothing. The
            // shortcuts are N new, Z undo, Y redo, S solution and E errors.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.N && kflag)
                {
                    // kflag is cleared while the action runs and set back afterwards, so a
                    // shortcut is skipped whenever kflag is already false.
                    kflag = false;
                    generate_puzzle();
                    kflag = true;
                }
                if (e.Key == Key.Z && kflag)
                {
                    kflag = false;
                    undo_redo_puzzle(false);
                    kflag = true;
                }
                if (e.Key == Key.Y && kflag)
                {
                    kflag = false;
                    undo_redo_puzzle(true);
                    kflag = true;
                }
                if (e.Key == Key.S && kflag)
                {
                    kflag = false;
                    solution();
                    kflag = true;
                }
                if (e.Key == Key.E && kflag)
                {
                    kflag = false;
                    check_errors();
                    kflag = true;
                }
            }
        }
        /// <summary>
        /// Marks each filled cell whose digit differs from sbox in red; empty cells stay unmarked.
        /// Recording afterwards keeps the colours in the undo history, so Undo restores the
        /// previous brushes.
        /// </summary>
        void check_errors()
        {
            for (i = 0; i < size; i++)
            {
                if (but[i].Content.ToString() != "")
                {
                    if (Convert.ToInt32(but[i].Content.ToString()) != sbox[i])
                        but[i].Foreground  = new SolidColorBrush(Colors.Red);
                }
            }
            stack_puzzle();
        }
        /// <summary>
        /// Empties the undo and redo history and greys out both menu items; the next stack_puzzle
        /// then writes slot 1.
        /// </summary>
        void intialise_undo_redo()
        {
            undo_cnt = 0;
            redo_cnt = 0;
            undoitem.IsEnabled = false;
            redoitem.IsEnabled = false;
            undoitem.Background = new SolidColorBrush(Colors.DarkKhaki);
            redoitem.Background = new SolidColorBrush(Colors.DarkKhaki);
        }
        /// <summary>
        /// Pushes a snapshot of digits (0 = empty) and text brushes onto the undo stack, starting
        /// at slot 1. Slot 0 is never written. A snapshot identical to the previous one is dropped,
        /// so repeated refreshes do not create empty undo steps. Setting redo_cnt = undo_cnt
        /// discards any redo history, so Redo is disabled.
        /// </summary>
        void stack_puzzle()
        {
            // undo_box and undo_col double their rows when full, so a long session never runs
            // past them.
            if (undo_cnt + 1 == undo_box.GetLength(0))
            {
                // Array.Copy treats both 2D arrays as flat row-major sequences; with the same
                // column count, every old row lands in the same row of the larger array.
                int[,] box = new int[undo_box.GetLength(0) * 2, undo_box.GetLength(1)];
                Brush[,] col = new Brush[undo_col.GetLength(0) * 2, undo_col.GetLength(1)];
                Array.Copy(undo_box, box, undo_box.Length);
                Array.Copy(undo_col, col, undo_col.Length);
                undo_box = box;
                undo_col = col;
            }
            undo_cnt++;
            for (k = 0; k < size; k++)
            {
                if (but[k].Content.ToString() != "")
                    undo_box[undo_cnt, k] = Convert.ToInt32(but[k].Content.ToString());
                else
                    undo_box[undo_cnt, k] = 0;
                undo_col[undo_cnt, k] = but[k].Foreground ;
            }
            // A snapshot counts as changed if any cell's digit differs from the previous snapshot,
            // or the string forms of its brushes differ.
            if (undo_cnt > 1)
            {
                flag = false;
                for (k = 0; k < size; k++)
                {
                    if (undo_box[undo_cnt - 1, k] != undo_box[undo_cnt, k])
                        flag = true;
                    if (undo_col[undo_cnt - 1, k].ToString() != undo_col[undo_cnt, k].ToString())
                        flag = true;
                }
                if (!flag)
                    undo_cnt--;
            }
            redo_cnt = undo_cnt;
            redoitem.IsEnabled = false;
            redoitem.Background = new SolidColorBrush(Colors.DarkKhaki);
            // Undo is enabled only when there are at least two snapshots, because slot 1 is the
            // base state.
            if (undo_cnt > 1)
                undoitem.IsEnabled = true;
            refreshing_line();
        }
        /// <summary>
        /// Writes the snapshot at undo_cnt back into the cells and redraws borders. It enables Undo
        /// when a lower snapshot exists and Redo while undo_cnt is below redo_cnt.
        /// </summary>
        void pop_puzzle()
        {
            for (k = 0; k < size; k++)
            {
                if (undo_box[undo_cnt, k] != 0)
                    but[k].Content = undo_box[undo_cnt, k].ToString();
                else
                    but[k].Content = "";
                but[k].Foreground = undo_col[undo_cnt, k];
            }
            refreshing_line();
            if (undo_cnt > 1)
                undoitem.IsEnabled = true;
            else
            {
                undoitem.IsEnabled = false;
                undoitem.Background = new SolidColorBrush(Colors.DarkKhaki);
            }
            if (undo_cnt < redo_cnt)
                redoitem.IsEnabled = true;
            else
            {
                redoitem.IsEnabled = false;
                redoitem.Background = new SolidColorBrush(Colors.DarkKhaki);
            }
        }
        /// <summary>
        /// Rebuilds all thick borders from scratch: clear_lines resets interior separators, then
        /// refresh_line runs from each filled cell in index order. A cell in a group larger than
        /// its digit is emptied there, and one undo step is taken.
        /// </summary>
        void refreshing_line()
        {
            clear_lines();
            for (int d = 0; d < size; d++)
            {
                if (but[d].Content.ToString() != "")
                {
                    // bind must name the cell being checked, because refresh_line compares the
                    // group size with but[bind]'s digit.
                    bind = d;
                    if (!refresh_line(true, bind))
                        undo_redo_puzzle(false);
                }
            }
        }
        /// <summary>
        /// Recursive depth-first flood fill from ind over up, down, left and right neighbours whose
        /// text equals but[bind]'s. Each new cell is marked in cfind, added to cind and counted in
        /// cnt.
        /// </summary>
        void count_connected_ind(int ind)
        {
            if (ind-width >= 0)
            {
                // k is a shared field that the recursive call overwrites, so each branch sets it
                // again before using it.
                k = ind - width;
                if (!cfind[k] && but[k].Content.ToString() == but[bind].Content.ToString())
                {
                    cnt++;
                    cfind[k] = true;
                    cind.Add(k);
                    count_connected_ind(k);
                }
            }
            if (ind + width < height * width)
            {
                k = ind + width;
                if (!cfind[k] && but[k].Content.ToString() == but[bind].Content.ToString())
                {
                    cnt++;
                    cfind[k] = true;
                    cind.Add(k);
                    count_connected_ind(k);
                }
            }
            // ind % width is the column: column 0 has no left neighbour and column width - 1 has
            // no right one, so the fill never wraps onto another row.
            if (ind % width != 0)
            {
                k = ind - 1;
                if (!cfind[k] && but[k].Content.ToString() == but[bind].Content.ToString())
                {
                    cnt++;
                    cfind[k] = true;
                    cind.Add(k);
                    count_connected_ind(k);
                }
            }
            if (ind % width != width - 1)
            {
                k = ind + 1;
                if (!cfind[k] && but[k].Content.ToString() == but[bind].Content.ToString())
                {
                    cnt++;
                    cfind[k] = true;
                    cind.Add(k);
                    count_connected_ind(k);
                }
            }
        }
        /// <summary>
        /// Measures the group containing ind and compares its size with but[bind]'s digit. With f
        /// true, a group of exactly that size gets a thick outline, and a larger group has
        /// but[bind] emptied and returns false. With f false, a complete outline is thinned and the
        /// cell emptied. E.g. three adjacent 3s give cnt 3 and an outline, and a fourth adjacent 3
        /// makes cnt 4.
        /// </summary>
        bool refresh_line(bool f,int ind)
        {
            // cnt starts at 1 to count ind itself.
            cnt = 1;
            cind.Clear();
            for (i = 0; i < width * height; i++)
                cfind[i] = false;
            cfind[ind] = true;
            cind.Add(ind);
            count_connected_ind(ind);
            if (!f)
            {
                if (cnt == Convert.ToInt32(but[bind].Content.ToString()))
                    changing_thickness(false);
                but[bind].Content = "";
            }
            else
            {
                if (cnt == Convert.ToInt32(but[bind].Content.ToString()))
                    changing_thickness(true);
                if (cnt > Convert.ToInt32(but[bind].Content.ToString()))
                {
                    but[bind].Content = "";
                    return false;
                }
            }
            if (ind - width >= 0)
                change_thickness(ind - width, ind);
            if (ind + width < height * width)
                change_thickness(ind, ind + width);
            if (ind % width != 0)
                change_thickness(ind - 1, ind);
            if (ind % width != width - 1)
                change_thickness( ind,ind+1);
            return true;
        }
        /// <summary>
        /// Updates the separator between neighbours fi and si (fi &lt; si). Two different digits
        /// make it thick and add one to lrcnt; equal digits or a blank side can thin a thick line
        /// by one count.
        /// </summary>
        void change_thickness(int fi, int si)
        {
            j = lineno[fi, si];
            if (but[fi].Content.ToString() == but[si].Content.ToString() || but[fi].Content.ToString() == "" || but[si].Content.ToString() == "")
            {
                if (line[j].StrokeThickness == 2 && but[bind].Content == "")
                {
                    lrcnt[j]--;
                    if (lrcnt[j] == 0)
                        line[j].StrokeThickness = 0.5;
                    line[k].Visibility = Visibility.Visible;
                }
            }
            else
            {
                lrcnt[j]++;
                line[j].StrokeThickness = 2;
                line[k].Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Applies final_thickness to all four sides of every cell in cind, which is the outline of
        /// the last flood-filled group; inner pairs hold equal digits and are left alone.
        /// </summary>
        void changing_thickness(bool f)
        {
            int d;
            for (int e = 0; e < cind.Count; e++)
            {
                d = cind[e];
                if (d - width >= 0)
                    final_thickness(d - width, d, f);
                if (d + width < height * width)
                    final_thickness(d, d + width, f);
                if (d % width != 0)
                    final_thickness(d - 1, d, f);
                if (d % width != width - 1)
                    final_thickness(d, d + 1,f);
            }
        }
        /// <summary>
        /// Only separators between differing contents change: f true adds one to lrcnt and thickens
        /// the line, and f false removes one and thins it once the count reaches zero.
        /// </summary>
        void final_thickness(int fi,int si,bool f)
        {
            j = lineno[fi, si];
            if (but[fi].Content.ToString() != but[si].Content.ToString())
            {
                if (!f)
                {
                    lrcnt[j]--;
                    if (lrcnt[j] == 0)
                        line[j].StrokeThickness = 0.5;
                    line[k].Visibility = Visibility.Visible;
                }
                else
                {
                    lrcnt[j]++;
                    line[j].StrokeThickness = 2;
                    line[k].Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// f false steps back one snapshot but never below slot 1; f true steps forward, but never
        /// past redo_cnt.
        /// </summary>
        void undo_redo_puzzle(bool f)
        {
            if (!f)
            {
                if (undo_cnt > 1)
                {
                    undo_cnt--;
                    pop_puzzle();
                }
            }
            else
            {
                if (undo_cnt < redo_cnt)
                {
                    undo_cnt++;
                    pop_puzzle();
                }
            }
        }
        /// <summary>
        /// Dispatches on the clicked button's caption, so captions must match these strings
        /// exactly.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            playsound();
            if ((sender as Button).Content.ToString() == "New")
                generate_puzzle();
            if ((sender as Button).Content.ToString() == "Undo")
                undo_redo_puzzle(false);
            if ((sender as Button).Content.ToString() == "Redo")
                undo_redo_puzzle(true);
            if ((sender as Button).Content.ToString() == "Errors")
                check_errors();
            if ((sender as Button).Content.ToString() == "Solution")
                solution();
            if ((sender as Button).Content.ToString() == "Help")
                help();
        }
        void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Button).Background = new SolidColorBrush(Colors.Gray);
        }
        void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Button).Background = new SolidColorBrush(Colors.DarkKhaki);
        }
        /// <summary>
        /// Fills every cell with its solution digit in black and records the result, so Undo can
        /// return to the player's grid.
        /// </summary>
        void solution()
        {
            for (i = 0; i < size; i++)
            {
                but[i].Content = sbox[i].ToString();
                but[i].Foreground = new SolidColorBrush(Colors.Black);
            }
            stack_puzzle();
        }
        /// <summary>
        /// Closes the start page and opens the instructions; with fflag false, gamestart deals a
        /// fresh puzzle when they are closed.
        /// </summary>
        private void Startgame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBlock).FontSize = (sender as TextBlock).FontSize-5;
            startpage.IsOpen = false;
            fflag = false;
            ginst.IsOpen = true;
        }
        /// <summary>
        /// Hovering enlarges the text by 5, and ghome_MouseLeave takes the 5 away again.
        /// </summary>
        private void ghome_MouseEnter(object sender, MouseEventArgs e)
       {
           (sender as TextBlock).FontSize = (sender as TextBlock).FontSize+5;
       }

        private void ghome_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as TextBlock).FontSize = (sender as TextBlock).FontSize-5;
        }

        /// <summary>
        /// Hovering enlarges the rectangle by 5 in each direction, and greset_MouseLeave shrinks it
        /// back.
        /// </summary>
        private void greset_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Height = (sender as Rectangle).Height+5;
            (sender as Rectangle).Width = (sender as Rectangle).Width+5;
        }
        private void greset_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Height = (sender as Rectangle).Height-5;
            (sender as Rectangle).Width = (sender as Rectangle).Width-5;
        }
        /// <summary>
        /// After the start page (fflag false), the clock is stopped again and a new puzzle is
        /// dealt, which restarts the clock from zero; after Help, the clock simply resumes.
        /// </summary>
        private void gamestart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBlock).FontSize = (sender as TextBlock).FontSize - 5;
            ginst.IsOpen = false;
            clk.Start();
            if (!fflag)
            {
                clk.Stop();
                fflag = true;
                generate_puzzle();
            }
        }

        /// <summary>
        /// Shows the instructions and pauses the clock until gamestart_MouseLeftButtonDown resumes
        /// it.
        /// </summary>
        private void help()
        {            
            playsound();
            ginst.IsOpen = true;
            clk.Stop();
        }
        private void playsound()
        {
            // Rewinding first lets the sound start over even if the previous play has not
            // finished.
            mmove.Position = TimeSpan.Zero;
            mmove.Play();
        }

        /// <summary>
        /// Closes the game-over popup and deals a new puzzle at once.
        /// </summary>
        private void gagain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBlock).FontSize = (sender as TextBlock).FontSize - 5;
            gameover.IsOpen = false;
            generate_puzzle();
        }

        /// <summary>
        /// Returns to the start page without dealing; Startgame then clears fflag, so the next
        /// start deals a fresh puzzle.
        /// </summary>
        private void ghome_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { 
            (sender as TextBlock).FontSize = (sender as TextBlock).FontSize - 5;
            gameover.IsOpen = false;
            startpage.IsOpen = true;
        }
        
    }
}
