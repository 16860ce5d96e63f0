/*
 * Runs a pipe-laying puzzle on a grid of _mapSize cells, spaced one world unit apart starting from
 * _startPos. Start builds the empty grid and fills the prefab table before placing the hot source,
 * cold source and final pipe, because AddFixedPipe needs both. Each click, or each tap where a
 * touch begins, becomes a cell through ProcessPosition; OnCellClicked then either clears an
 * occupied cell or places the selected pipe and runs CheckWaterFlow. CheckWaterFlow runs a
 * breadth-first search from each source to the final pipe through openings that face each other,
 * and invokes OnWin the first time both reach it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALLAREX.Pipes
{
    public class PipesManager : MonoBehaviour
    {
        /// <summary>
        /// Cells in grid coordinates where nothing may be placed; clicks on them are refused before
        /// any other check.
        /// </summary>
        [SerializeField] private List<Vector2> _closedCells = new List<Vector2>();
        [SerializeField] private Vector2 _startPos;
        [SerializeField] private Vector2 _mapSize;

        /// <summary>
        /// Each bend is named by the two sides it opens on; GetPipeConnections defines the openings
        /// of every type, and None marks an empty cell.
        /// </summary>
        public enum PipeType
        {
            None,
            Horizontal,
            Vertical,
            BottomToRight,
            BottomToLeft,
            TopToRight,
            TopToLeft,
            HotWaterSource,
            ColdWaterSource,
            FinalPipe
        }

        /// <summary>
        /// Indexed [x, y] with y growing upward, matching Vector2.up in the connection table.
        /// </summary>
        private PipeType[,] _grid;
        private PipeType _selectedPipe = PipeType.None;
        [SerializeField] private UnityEvent OnWin;

        [Header("Prefabs")]
        [SerializeField] private GameObject _horizontalPipePrefab;
        [SerializeField] private GameObject _verticalPipePrefab;
        [SerializeField] private GameObject _bottomToRightPrefab;
        [SerializeField] private GameObject _bottomToLeftPrefab;
        [SerializeField] private GameObject _topToRightPrefab;
        [SerializeField] private GameObject _topToLeftPrefab;
        [SerializeField] private GameObject _hotWaterSourcePrefab;
        [SerializeField] private GameObject _coldWaterSourcePrefab;
        [SerializeField] private GameObject _finalPipePrefab;

        /// <summary>
        /// Maps every type except None; None never reaches a lookup because OnCellClicked returns
        /// before placing it.
        /// </summary>
        private Dictionary<PipeType, GameObject> _pipePrefabs = new Dictionary<PipeType, GameObject>();

        // For fixed pipes
        [SerializeField] private List<Vector2> _fixedPipes = new List<Vector2>();

        // For debug
        [SerializeField] private Text _debugText;

        [Header("Debug Settings")]
        [SerializeField] private bool _showWaterFlow = true;
        [SerializeField] private Color _hotWaterColor = Color.red;
        [SerializeField] private Color _coldWaterColor = Color.blue;
        [SerializeField] private float _waterFlowDuration = 2f;
        /// <summary>
        /// Holds only pipes the player placed, so recoloring, removal and the victory blink never
        /// touch the fixed pipes.
        /// </summary>
        private Dictionary<Vector2, GameObject> _pipeObjects = new Dictionary<Vector2, GameObject>();
        /// <summary>
        /// Filled by CheckWaterPath: during a search it holds every cell reached, and it is
        /// replaced by the route from source to final pipe when the search succeeds.
        /// </summary>
        private List<Vector2> _lastHotWaterPath = new List<Vector2>();
        private List<Vector2> _lastColdWaterPath = new List<Vector2>();
        /// <summary>
        /// Stays true after the first win, so OnWin and the blink run only once, even if the layout
        /// changes later.
        /// </summary>
        private bool _isWon;

        private void Start()
        {
            InitializeGrid();
            InitializePrefabDictionary();
            SetupFixedPipes();
        }

        private void InitializeGrid()
        {
            // The fixed pipes placed in SetupFixedPipes sit at x up to 8 and y up to 5, so the map
            // must be at least 9 by 6 cells.
            _grid = new PipeType[(int)_mapSize.x, (int)_mapSize.y];
            for (int i = 0; i < _mapSize.x; i++)
            {
                for (int j = 0; j < _mapSize.y; j++)
                {
                    _grid[i, j] = PipeType.None;
                }
            }
        }

        private void InitializePrefabDictionary()
        {
            _pipePrefabs[PipeType.Horizontal] = _horizontalPipePrefab;
            _pipePrefabs[PipeType.Vertical] = _verticalPipePrefab;
            _pipePrefabs[PipeType.BottomToRight] = _bottomToRightPrefab;
            _pipePrefabs[PipeType.BottomToLeft] = _bottomToLeftPrefab;
            _pipePrefabs[PipeType.TopToRight] = _topToRightPrefab;
            _pipePrefabs[PipeType.TopToLeft] = _topToLeftPrefab;
            _pipePrefabs[PipeType.HotWaterSource] = _hotWaterSourcePrefab;
            _pipePrefabs[PipeType.ColdWaterSource] = _coldWaterSourcePrefab;
            _pipePrefabs[PipeType.FinalPipe] = _finalPipePrefab;
        }

        private void SetupFixedPipes()
        {
            // 1 - 0 (Горячая вода)
            // 8 - 0 (Холодная вода)
            // 6 - 5 (Финальная труба)
            AddFixedPipe(1, 0, PipeType.HotWaterSource);
            AddFixedPipe(8, 0, PipeType.ColdWaterSource);
            AddFixedPipe(6, 5, PipeType.FinalPipe);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector2 gridPos = ProcessPosition(Input.mousePosition);
                // ProcessPosition returns (-1, -1) for taps outside the grid, and this check
                // filters them out.
                if (gridPos.x >= 0 && gridPos.y >= 0)
                {
                    OnCellClicked(gridPos);
                }
            }
            // On devices that also emulate mouse clicks from touch, a tap already handled as a
            // mouse press is not handled again as a touch.
            else if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    Vector2 gridPos = ProcessPosition(touch.position);
                    if (gridPos.x >= 0 && gridPos.y >= 0)
                    {
                        OnCellClicked(gridPos);
                    }
                }
            }
        }

        public void SelectHorizontalPipe() => _selectedPipe = PipeType.Horizontal;
        public void SelectVerticalPipe() => _selectedPipe = PipeType.Vertical;
        public void SelectBottomToRight() => _selectedPipe = PipeType.BottomToRight;
        public void SelectBottomToLeft() => _selectedPipe = PipeType.BottomToLeft;
        public void SelectTopToRight() => _selectedPipe = PipeType.TopToRight;
        public void SelectTopToLeft() => _selectedPipe = PipeType.TopToLeft;

        /// <summary>
        /// Order matters: closed and fixed cells are refused first, then an occupied cell is
        /// cleared whatever pipe is selected, and only an empty cell with a selection gets a pipe.
        /// Removing a pipe does not run CheckWaterFlow again; it only resets colors.
        /// </summary>
        private void OnCellClicked(Vector2 gridPos)
        {
            if (_closedCells.Contains(gridPos))
            {
                Debug.Log("Нельзя строить на этой клетке!");
                return;
            }

            // _fixedPipes holds the inspector entries plus every cell added by AddFixedPipe, so
            // both kinds are locked.
            if (_fixedPipes.Contains(gridPos))
            {
                Debug.Log("Эта труба фиксированная и не может быть изменена!");
                return;
            }

            int x = (int)gridPos.x;
            int y = (int)gridPos.y;

            // Если клетка уже занята, убираем трубу
            if (_grid[x, y] != PipeType.None)
            {
                RemovePipe(x, y);
                return;
            }

            // Если не выбран тип трубы - выходим
            if (_selectedPipe == PipeType.None)
                return;

            // Ставим трубу
            PlacePipe(x, y, _selectedPipe);

            // Проверяем течение воды
            CheckWaterFlow();
        }

        private void PlacePipe(int x, int y, PipeType pipeType)
        {
            _grid[x, y] = pipeType;

            // Создаем физический объект трубы
            Vector3 instantiatePos = new Vector3(_startPos.x + x, _startPos.y + y, 0);
            // Cell (x, y) sits at _startPos + (x, y); with _startPos (-4, -3), cell (2, 1) spawns
            // at (-2, -2). The object is parented under this manager.
            GameObject pipeObj = Instantiate(_pipePrefabs[pipeType], instantiatePos, Quaternion.identity, transform);

            // Сохраняем ссылку на объект
            _pipeObjects[new Vector2(x, y)] = pipeObj;

            Debug.Log($"Поставлена труба {pipeType} на позиции ({x}, {y})");
        }

        private void RemovePipe(int x, int y)
        {
            Vector2 pipePos = new Vector2(x, y);

            // Удаляем объект трубы со сцены
            if (_pipeObjects.ContainsKey(pipePos))
            {
                Destroy(_pipeObjects[pipePos]);
                _pipeObjects.Remove(pipePos);
            }

            _grid[x, y] = PipeType.None;
            Debug.Log($"Труба убрана с позиции ({x}, {y})");

            // Очищаем визуализацию воды
            ClearWaterVisualization();
        }

        /// <summary>
        /// Each call searches the whole grid from scratch, so the result reflects only the current
        /// layout.
        /// </summary>
        private void CheckWaterFlow()
        {
            // Находим источники воды и конечную трубу
            Vector2? hotSource = FindPipe(PipeType.HotWaterSource);
            Vector2? coldSource = FindPipe(PipeType.ColdWaterSource);
            Vector2? finalPipe = FindPipe(PipeType.FinalPipe);

            if (hotSource == null || coldSource == null || finalPipe == null)
            {
                UpdateDebugText("Не все необходимые трубы установлены!");
                return;
            }

            // Очищаем предыдущую визуализацию
            ClearWaterVisualization();

            // Проверяем пути для обоих потоков
            bool hotWaterReached = CheckWaterPath(hotSource.Value, finalPipe.Value, true);
            bool coldWaterReached = CheckWaterPath(coldSource.Value, finalPipe.Value, false);

            string message = $"Горячая вода: {(hotWaterReached ? "ДОШЛА" : "НЕ ДОШЛА")} | " +
                           $"Холодная вода: {(coldWaterReached ? "ДОШЛА" : "НЕ ДОШЛА")}";

            UpdateDebugText(message);

            // OnWin runs before VisualizeVictory, and the blink starts right after
            // ClearWaterVisualization has reset the placed pipes to white.
            if (hotWaterReached && coldWaterReached && !_isWon)
            {
                _isWon = true;
                Debug.Log("Победа! Оба потока дошли до финальной трубы!");
                OnWin.Invoke();
                VisualizeVictory();
            }

            // Визуализируем текущее течение воды
            if (_showWaterFlow)
            {
                VisualizeWaterPath(_lastHotWaterPath, _hotWaterColor);
                VisualizeWaterPath(_lastColdWaterPath, _coldWaterColor);
            }
        }

        /// <summary>
        /// Breadth-first search from start that returns true once target is dequeued. A neighbor is
        /// queued only if it is inside the grid, not yet visited, holds a pipe and faces back
        /// toward the current cell, so each cell is queued at most once. cameFrom records each
        /// cell's predecessor for ReconstructPath, and start maps to itself.
        /// </summary>
        private bool CheckWaterPath(Vector2 start, Vector2 target, bool isHotWater)
        {
            var visited = new HashSet<Vector2>();
            var queue = new Queue<Vector2>();
            var cameFrom = new Dictionary<Vector2, Vector2>();

            queue.Enqueue(start);
            visited.Add(start);
            cameFrom[start] = start;
            // Each search starts a fresh list of the cells the water reaches.
            (isHotWater ? _lastHotWaterPath : _lastColdWaterPath).Clear();

            while (queue.Count > 0)
            {
                print("WWWWWWWWWWZ");
                Vector2 current = queue.Dequeue();
                // The search stops at the final pipe, so water never passes through it to other
                // cells.
                if (current == target)
                {
                    print("WWWWWWWWWW");
                    var path = ReconstructPath(cameFrom, start, target);

                    if (isHotWater)
                    {
                        _lastHotWaterPath = path;
                    }
                    else
                    {
                        _lastColdWaterPath = path;
                    }

                    LogWaterPath(path, isHotWater ? "Горячая вода" : "Холодная вода");
                    return true;
                }

                // Получаем соединения для текущей трубы
                var connections = GetPipeConnections((int)current.x, (int)current.y);

                for (int i = 0; i < connections.Count; i++)
                {
                    Vector2 direction = connections[i];
                    Vector2 next = current + direction;

                    // Проверяем границы и что клетка еще не посещалась
                    if (!IsValidPosition(next) || visited.Contains(next))
                        continue;

                    // Проверяем, что в следующей клетке есть труба
                    if (_grid[(int)next.x, (int)next.y] == PipeType.None)
                        continue;

                    // Проверяем возможность соединения
                    if (!ArePipesConnected(current, next))
                        continue;

                    if (isHotWater)
                    {
                        _lastHotWaterPath.Add(next);
                    }
                    else
                    {
                        _lastColdWaterPath.Add(next);
                    }

                    visited.Add(next);
                    queue.Enqueue(next);
                    cameFrom[next] = current;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks predecessors back from end, then reverses the list. Example: cameFrom (1,1)→(1,0)
        /// and (1,2)→(1,1), with start (1,0) and end (1,2), gives [(1,0), (1,1), (1,2)]. end must
        /// be in cameFrom, which holds whenever the search dequeued it.
        /// </summary>
        private List<Vector2> ReconstructPath(Dictionary<Vector2, Vector2> cameFrom, Vector2 start, Vector2 end)
        {
            var path = new List<Vector2>();
            Vector2 current = end;

            while (current != start)
            {
                path.Add(current);
                current = cameFrom[current];
            }

            path.Add(start);
            path.Reverse();
            return path;
        }

        private void LogWaterPath(List<Vector2> path, string waterType)
        {
            // Formats each cell as (x,y) and joins them with arrows for the console.
            string pathString = string.Join(" → ", path.Select(p => $"({p.x},{p.y})"));
            Debug.Log(waterType + " путь: " + pathString);
            Debug.Log($"{waterType} прошла через {path.Count} клеток");
        }

        private void VisualizeWaterPath(List<Vector2> path, Color waterColor)
        {
            print(path.Count);

            foreach (var pipePosition in path)
            {
                print("PATH" + pipePosition);

                if (_pipeObjects.ContainsKey(pipePosition))
                {
                    var spriteRenderer = _pipeObjects[pipePosition].GetComponent<SpriteRenderer>();
                    if (spriteRenderer != null)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Sets the renderer to highlightColor for _waterFlowDuration seconds, then restores the
        /// color it had when the coroutine started.
        /// </summary>
        private IEnumerator HighlightPipe(SpriteRenderer renderer, Color highlightColor)
        {
            Color originalColor = renderer.color;

            renderer.color = highlightColor;
            yield return new WaitForSeconds(_waterFlowDuration);
            renderer.color = originalColor;
        }

        /// <summary>
        /// Resets every player-placed pipe sprite to white; fixed pipes are not in _pipeObjects and
        /// keep their color.
        /// </summary>
        private void ClearWaterVisualization()
        {
            foreach (var pipe in _pipeObjects.Values)
            {
                var spriteRenderer = pipe.GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    spriteRenderer.color = Color.white; // Сброс цвета
                }
            }
        }

        private void VisualizeVictory()
        {
            foreach (var pipe in _pipeObjects.Values)
            {
                StartCoroutine(VictoryBlink(pipe.GetComponent<SpriteRenderer>()));
            }
        }

        /// <summary>
        /// Five cycles of 0.2 s yellow and 0.2 s white last 2 seconds and end on white.
        /// </summary>
        private IEnumerator VictoryBlink(SpriteRenderer renderer)
        {
            for (int i = 0; i < 5; i++)
            {
                renderer.color = Color.yellow;
                yield return new WaitForSeconds(0.2f);
                renderer.color = Color.white;
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// The UI text is optional; the message is logged either way.
        /// </summary>
        private void UpdateDebugText(string message)
        {
            if (_debugText != null)
            {
                _debugText.text = message;
            }
            Debug.Log(message);
        }

        /// <summary>
        /// Compares against _mapSize as floats, using the same bounds as ProcessPosition.
        /// </summary>
        private bool IsValidPosition(Vector2 pos)
        {
            return pos.x >= 0 && pos.x < _mapSize.x && pos.y >= 0 && pos.y < _mapSize.y;
        }

        /// <summary>
        /// Scans column by column with x as the outer loop and returns the first match, or null
        /// when the type is not on the grid.
        /// </summary>
        private Vector2? FindPipe(PipeType pipeType)
        {
            for (int i = 0; i < _mapSize.x; i++)
            {
                for (int j = 0; j < _mapSize.y; j++)
                {
                    if (_grid[i, j] == pipeType)
                        return new Vector2(i, j);
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the unit directions a pipe opens toward; an empty cell gives none. Both sources
        /// open only upward, and the final pipe opens only to its left and right, so water must
        /// enter it from a side neighbor.
        /// </summary>
        private List<Vector2> GetPipeConnections(int x, int y)
        {
            PipeType pipe = _grid[x, y];
            var connections = new List<Vector2>();

            switch (pipe)
            {
                case PipeType.Horizontal:
                    connections.Add(Vector2.left);
                    connections.Add(Vector2.right);
                    break;
                case PipeType.Vertical:
                    connections.Add(Vector2.up);
                    connections.Add(Vector2.down);
                    break;
                case PipeType.BottomToRight:
                    connections.Add(Vector2.down);
                    connections.Add(Vector2.right);
                    break;
                case PipeType.BottomToLeft:
                    connections.Add(Vector2.down);
                    connections.Add(Vector2.left);
                    break;
                case PipeType.TopToRight:
                    connections.Add(Vector2.up);
                    connections.Add(Vector2.right);
                    break;
                case PipeType.TopToLeft:
                    connections.Add(Vector2.up);
                    connections.Add(Vector2.left);
                    break;
                case PipeType.HotWaterSource:
                    connections.Add(Vector2.up); // Может выходить только вверх
                    break;
                case PipeType.ColdWaterSource:
                    connections.Add(Vector2.up); // Может выходить только вверх
                    break;
                case PipeType.FinalPipe:
                    connections.Add(Vector2.left);
                    connections.Add(Vector2.right);
                    break;
            }

            return connections;
        }

        /// <summary>
        /// Both pipes must face each other. Example: a hot source at (1,0) and a Vertical at (1,1)
        /// give direction up; the source opens up and the Vertical opens down, so they connect. A
        /// Horizontal at (1,1) has no downward opening and is rejected.
        /// </summary>
        private bool ArePipesConnected(Vector2 pipe1, Vector2 pipe2)
        {
            Vector2 direction = pipe2 - pipe1;

            // Проверяем, что обе трубы имеют выходы в направлении друг друга
            var pipe1Connections = GetPipeConnections((int)pipe1.x, (int)pipe1.y);
            var pipe2Connections = GetPipeConnections((int)pipe2.x, (int)pipe2.y);

            bool pipe1ConnectsToPipe2 = pipe1Connections.Contains(direction);
            bool pipe2ConnectsToPipe1 = pipe2Connections.Contains(-direction);

            return pipe1ConnectsToPipe2 && pipe2ConnectsToPipe1;
        }

        /// <summary>
        /// Converts a screen point to the nearest cell by taking the world position minus _startPos
        /// and rounding each axis. With _startPos (0,0), world point (2.4, 3.6) maps to cell (2,
        /// 4). Points outside the map return (-1, -1).
        /// </summary>
        private Vector2 ProcessPosition(Vector2 inputPosition)
        {
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(inputPosition);
            Vector2 gridPos = new Vector2(worldPos.x, worldPos.y);
            gridPos -= _startPos;
            gridPos.x = Mathf.Round(gridPos.x);
            gridPos.y = Mathf.Round(gridPos.y);
            if (gridPos.x < _mapSize.x && gridPos.y < _mapSize.y && gridPos.x >= 0 && gridPos.y >= 0)
                return gridPos;

            return new Vector2(-1, -1);
        }

        /// <summary>
        /// Writes the grid and locks the cell, but does not record the object in _pipeObjects, so
        /// it is never recolored or destroyed.
        /// </summary>
        private void AddFixedPipe(int x, int y, PipeType pipeType)
        {
            _grid[x, y] = pipeType;
            _fixedPipes.Add(new Vector2(x, y));

            // Создаем объект трубы
            Vector3 instantiatePos = new Vector3(_startPos.x + x, _startPos.y + y, 0);
            Instantiate(_pipePrefabs[pipeType], instantiatePos, Quaternion.identity, transform);
        }

        /// <summary>
        /// Editor outline: red boxes mark closed cells and green boxes mark fixed cells, each drawn
        /// at _startPos plus the cell index.
        /// </summary>
        void OnDrawGizmos()
        {
            // Рисуем запрещенные клетки красным
            Gizmos.color = Color.red;
            foreach (var cell in _closedCells)
            {
                Gizmos.DrawWireCube(new Vector3(_startPos.x + cell.x, _startPos.y + cell.y, 0), Vector3.one * 0.8f);
            }

            // Рисуем фиксированные трубы зеленым
            Gizmos.color = Color.green;
            foreach (var pipe in _fixedPipes)
            {
                Gizmos.DrawWireCube(new Vector3(_startPos.x + pipe.x, _startPos.y + pipe.y, 0), Vector3.one * 0.9f);
            }
        }
    }
}
