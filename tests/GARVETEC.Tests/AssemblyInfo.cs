// The namespaces every test file uses.
global using System;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using GARVETEC.Minigames;
global using Player;
global using UnityEngine;
global using UnityEngine.UI;
global using Xunit;

// The engine stand-in is global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
