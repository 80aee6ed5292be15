/*
 * Files units into cells CellSize wide along x, with a separate cell map for each of nine player
 * slots, so range queries read only nearby cells. Add files a unit under its owner's slot and
 * current cell and notes that in CurrentCell; Update must be called after a unit moves or changes
 * owner, and Remove forgets it. The queries are lazy iterators over the live sets, so units must
 * not be added, moved or removed while one is being enumerated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Cell : HashSet<Attackable> { }

public class CellInfo { public int x; public int player; }

public class UnitContainer
{
    /// <summary>
    /// The cell number is x / CellSize cut toward zero: x 9.5 gives 2, and both -3 and 3 give 0.
    /// </summary>
    public const float CellSize = 4.0f;
    // для каждого игрока ведем свой массив ячеек для юнитов
    public Dictionary<int, Cell>[] Cells;
    /// <summary>
    /// Lowest and highest cell created per player; starting Min at 1 and Max at 0 marks the range
    /// as empty.
    /// </summary>
    private int[] MinCell;
    private int[] MaxCell;

	/// <summary>
	/// Maps each tracked unit to where it is filed, so Remove and Update reach its old bucket
	/// without searching; Own means having an entry here.
	/// </summary>
	public Dictionary<Attackable, CellInfo> CurrentCell = new Dictionary<Attackable, CellInfo>();

	public UnitContainer()
	{
	    // Nine slots: a player value outside 0 to 8 makes these array reads throw.
	    Cells = new Dictionary<int,Cell>[9];    
        MinCell = new int[9];
	    MaxCell = new int[9];
         
        for (int i = 0; i < 9; i++)
        {
            Cells[i] = new Dictionary<int, Cell>();
            MinCell[i] = 1;
            MaxCell[i] = 0;
        }
	}
	public bool Own(Attackable a)
	{
		return CurrentCell.ContainsKey(a);
	}
	public int GetCellNumber(Attackable a)
	{
		return GetCellNumber((int)a.player.player,a.transform.position);
	}
	public int GetCellNumber(int player,Vector3 position)
	{
		int cell = (int) (position.x/CellSize);
		// An x of 4004 or more, or -4004 or less, falls past cell ±1000 and throws.
		if (cell<-1000 || cell>1000) 
		{
			throw new Exception(string.Format("Illegal position for cell {0}", position));
		}
		// Every lookup, queries included, creates the buckets up to this cell, so later indexing
		// by this cell cannot miss.
		FillCell(player, cell);
		return cell;
	}
	/// <summary>
	/// Grows the player's range one cell at a time on either side; from the empty range, cell 3
	/// adds 1, 2 and 3, and a later cell -2 adds 0, -1 and -2.
	/// </summary>
	private void FillCell(int player, int cell)
	{
		while (cell < MinCell[player])
		{
			MinCell[player]--;
			Cells[player].Add(MinCell[player], new Cell());
		}
		while (cell > MaxCell[player])
		{
			MaxCell[player]++;
			Cells[player].Add(MaxCell[player], new Cell());
		}
	}
	public void Add(Attackable a)
	{
		int cell = GetCellNumber(a);

		Cells[(int)a.player.player][cell].Add(a);
        
		CurrentCell[a] = new CellInfo{ x = cell, player = (int)a.player.player};
	}

	public void Remove(Attackable a)
	{
		if (!Own(a))
		{
			return;
		}
		var ci = CurrentCell[a];
		Cells[ci.player][ci.x].Remove(a);
		CurrentCell.Remove(a);
	}

	public void Update(Attackable a)
	{
		if (!Own(a))
		{
			return;
		}
		var ci = CurrentCell[a];
		int cell = GetCellNumber(a);
		// The old bucket comes from the stored CellInfo, because the unit's present position and
		// owner no longer point to it.
		if (ci.x != cell || (int)a.player.player!=ci.player)
		{
			Cells[ci.player][ci.x].Remove(a);
			Cells[(int)a.player.player][cell].Add(a);
			CurrentCell[a] = new CellInfo {x = cell, player = (int)a.player.player };
		}
	}
    public IEnumerable<Attackable> GetEnemiesInRange(Attackable m, float visionRange)
    {
        // Each enemy player is searched equally on both sides, widened by the searcher's own
        // HalfWidth.
        foreach (PlayerClass player in m.player.Enemies)
        {
            // для каждого из данных враждебных игроков ищем юнитов в видимости
            foreach (Attackable attackable in GetAttackablesInRange(player.player, m.Position, m.config.HalfWidth + visionRange))
            {
                yield return attackable;
            }
		}
	}

	public IEnumerable<Attackable> GetAttackablesInRange(PlayerClass[] players, Vector3 center, float visionRange)
	{
		foreach (PlayerClass player in players)
		{
			// для каждого из данных враждебных игроков ищем юнитов в видимости
			foreach (Attackable attackable in GetAttackablesInRange(player.player, center, visionRange, visionRange))
			{
				yield return attackable;
			}            
		}
	}

	public IEnumerable<Attackable> GetAttackablesInRange(Player player, Vector3 center, float visionRange)
	{
		return GetAttackablesInRange(player, center, visionRange, visionRange);
	}

    /// <summary>
    /// Ищет юнитов у данного игрока перед центральным юнитом, и за ним
    /// </summary>
    /// <param name="player">Для какого игрока ищем?</param>
    /// <param name="center">Центр поиска</param>
    /// <param name="frontRange">Фронт поиска от центра</param>
    /// <param name="backRange">Спина поиска от центра</param>
    /// <returns></returns>
    public IEnumerable<Attackable> GetAttackablesInRangeFrontBack(Player player, Attackable center, float frontRange,float backRange)
    {
        float leftRange;
        float rightRange;
        // Facing right, the front is toward larger x, so frontRange becomes the right side; any
        // other direction swaps them.
        if (center.graphTraveler.graphPosition.GetDirection()==GraphDirection.Right)
        {
            leftRange = backRange;
            rightRange = frontRange;
        }
        else
        {
            leftRange = frontRange;
            rightRange = backRange;
        }
        return GetAttackablesInRange(player, center.Position, leftRange,rightRange);
    }

    public IEnumerable<Attackable> GetAttackablesInRange(Player player, Vector3 center, float leftRange, float rightRange)
    {
        // Scans from one cell below the left edge's cell through the right edge's cell: center x
        // 10 with both ranges 5 gives edges 5 and 15, cells 1 and 3, so cells 0 to 3. Whole cells
        // are returned, so some units lie outside the exact range.
        int cellrange = GetCellNumber((int)player, center + new Vector3(rightRange, 0, 0)) + 1;
        int cell = GetCellNumber((int)player, center - new Vector3(leftRange, 0, 0)) - 1;
        FillCell((int)player, cellrange);
        FillCell((int)player, cell);
        for (; cell < cellrange; cell++)
        {
            // Nulls are only flagged during the loop and purged afterwards, because a HashSet
            // cannot be changed while it is enumerated.
            var purge = false;
            foreach (Attackable attackable in Cells[(int)player][cell])
            {
                if (attackable != null)
                {
                    // Effects units stay in the buckets and are tracked, but every query here
                    // skips them.
                    if (attackable.config.Race != Race.Effects)
                    {
                        yield return attackable;
                    }
                }
                else
                {
                    purge= true;
                }
            }
            if(purge)
				Cells[(int)player][cell].RemoveWhere(x=>x==null);           
        }
    }

    public IEnumerable<Attackable> GetAttackablesInRangeAllPlayers(Vector3 center, float leftRange, float rightRange)
    {

        for (int player = 0; player < 9; player++)
        {
            int cellrange = GetCellNumber(player, center + new Vector3(rightRange, 0, 0)) + 1;
            int cell = GetCellNumber(player, center - new Vector3(leftRange, 0, 0)) - 1;
            FillCell(player, cellrange);
            FillCell(player, cell);
            for (; cell < cellrange; cell++)
            {
                var purge = false;
                foreach (Attackable attackable in Cells[(int)player][cell])
                {
                    if (attackable != null)
                    {
                        if (attackable.config.Race != Race.Effects)
                        {
                            yield return attackable;
                        }
                    }
                    else
                    {
                        purge = true;
                    }
                }
                if (purge)
                    Cells[(int)player][cell].RemoveWhere(x => x == null);
            }
        }
    }

    public IEnumerable<Attackable> GetAllUnits()
    {
        foreach (KeyValuePair<Attackable, CellInfo> a in CurrentCell)
        {
            if (a.Key.config.Race != Race.Effects)
            {
                yield return a.Key;
            }
        }
    }

    /// <summary>
    /// Возвращает всех юнитов данного игрока (не важно свой это юнит или враждебный)
    /// </summary>
    /// <param name="player">Игрок</param>
    /// <returns>Юниты, принадлежащие данному игроку</returns>
    public IEnumerable<Attackable> GetAllUnitsForPlayer(PlayerClass player)
    {
        // Reads only this player's slot, so units appear under the player they were filed with at
        // their last Add or Update.
        foreach (KeyValuePair<int, Cell> item in Cells[(int)player.player])
        {
            foreach (Attackable attackable in item.Value)
            {
                if (attackable.config.Race != Race.Effects)
                {
                    yield return attackable;
                }
            }
        }
    }

	public IEnumerable<Attackable> GetEnemies(PlayerClass player)
    {
        foreach (KeyValuePair<Attackable, CellInfo> a in CurrentCell)
        {
            if (player.IsEnemy(a.Key.player))
            {
                if (a.Key.config.Race != Race.Effects)
                    yield return a.Key;
            }
        }
    }

    public IEnumerable<Attackable> GetFriends(PlayerClass player)
    {
        foreach (KeyValuePair<Attackable, CellInfo> a in CurrentCell)
        {
            if (player.IsFriend(a.Key.player))
            {
                if(a.Key.config.Race != Race.Effects)
                    yield return a.Key;
            }
        }
    }
}
