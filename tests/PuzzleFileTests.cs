using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace numberblock
{
    public class PuzzleFileTests
    {
        const int width = 9, size = 81;

        /// <summary>
        /// Reads easy.txt in pairs as generate_puzzle does: line 2n the givens, line 2n+1 the
        /// solution. Every given must agree with the solution, and every group of equal digits in
        /// the solution must hold exactly that many cells, as refresh_line demands.
        /// </summary>
        [Fact]
        public void EveryPuzzleIsAValidFillomino()
        {
            string[] idata = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "easy.txt"));
            Assert.True(idata.Length >= 200);
            for (int n = 0; n < 100; n++)
            {
                string givens = idata[2 * n], solution = idata[2 * n + 1];
                Assert.Matches("^[0-9]{81}$", givens);
                Assert.Matches("^[1-9]{81}$", solution);
                for (int d = 0; d < size; d++)
                    Assert.True(givens[d] == '0' || givens[d] == solution[d], "pair " + n + ", cell " + d);
                bool[] seen = new bool[size];
                for (int d = 0; d < size; d++)
                {
                    if (seen[d])
                        continue;
                    int count = 0;
                    Stack<int> stack = new Stack<int>();
                    stack.Push(d);
                    seen[d] = true;
                    while (stack.Count > 0)
                    {
                        int c = stack.Pop();
                        count++;
                        foreach (int e in new[] { c - width, c + width, c % width != 0 ? c - 1 : -1, c % width != width - 1 ? c + 1 : -1 })
                        {
                            if (e >= 0 && e < size && !seen[e] && solution[e] == solution[d])
                            {
                                seen[e] = true;
                                stack.Push(e);
                            }
                        }
                    }
                    Assert.True(count == solution[d] - '0', "pair " + n + ", group at cell " + d + " has " + count + " cells");
                }
            }
        }
    }
}
