// Stand-in for the native viewer backend (the viewer's renderer) and the game engine's model
// manager, which this project can't have. It reads one model file (its format is in README.md)
// into unmanaged memory, kept for the process's life, so that the forms' pointers work. It draws
// nothing: its display calls write what they did to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace GAME
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
	}

	public struct RigidBodyDescription
	{
		public int shape;
		public Vector3 halfextents;
		public float positionAdjustment;
		public float mass;
		public float friction;
		public float restitution;
		public bool collides;
		public bool playSoundOnFall;
		public int showrod;
	}

	/// <summary>
	/// One body of the model: the live description, the values read from the file, and what the
	/// stand-in keeps beside them.
	/// </summary>
	public struct ModelBody
	{
		public RigidBodyDescription description;
		public RigidBodyDescription fromFile;
		public int parent;
		public int fuseGroup;
		public bool shown;
	}

	public unsafe struct MIFManager
	{
		public uint numBodies;
		public ModelBody* bodies;
	}
}

namespace Viewer
{
	public unsafe struct ViewerBackend
	{
		public GAME.MIFManager manager;
		public int numFrames;
		public int numCallbacks;
		public int* callbacks;
		public bool rodEditing;
	}

	public static unsafe class Module1
	{
		public static ViewerBackend* Viewer_LoadModel(string path)
		{
			ViewerBackend* backend = (ViewerBackend*) Marshal.AllocHGlobal(sizeof(ViewerBackend));
			*backend = new ViewerBackend();
			List<int> callbacks = new List<int>();
			List<GAME.ModelBody> bodies = new List<GAME.ModelBody>();
			foreach (string fileLine in File.ReadAllLines(path))
			{
				string line = fileLine.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				string[] fields = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
				switch (fields[0])
				{
					case "frames":
						backend->numFrames = int.Parse(fields[1], CultureInfo.InvariantCulture);
						break;
					case "callback":
						callbacks.Add(int.Parse(fields[1], CultureInfo.InvariantCulture));
						break;
					case "body":
						float[] values = new float[fields.Length - 1];
						for (int i = 0; i < values.Length; i++)
						{
							values[i] = float.Parse(fields[i + 1], CultureInfo.InvariantCulture);
						}
						GAME.ModelBody body = new GAME.ModelBody();
						body.parent = (int) values[0];
						body.fuseGroup = (int) values[1];
						body.fromFile.shape = (int) values[2];
						body.fromFile.halfextents.x = values[3];
						body.fromFile.halfextents.y = values[4];
						body.fromFile.halfextents.z = values[5];
						body.fromFile.positionAdjustment = values[6];
						body.fromFile.mass = values[7];
						body.fromFile.friction = values[8];
						body.fromFile.restitution = values[9];
						body.fromFile.collides = values[10] != 0;
						body.fromFile.playSoundOnFall = values[11] != 0;
						body.description = body.fromFile;
						body.shown = true;
						bodies.Add(body);
						break;
					default:
						throw new FormatException(path + ": unknown line: " + line);
				}
			}
			backend->numCallbacks = callbacks.Count;
			backend->callbacks = Allocate(callbacks);
			backend->manager.numBodies = (uint) bodies.Count;
			backend->manager.bodies = Allocate(bodies);
			return backend;
		}

		static T* Allocate<T>(List<T> items) where T : unmanaged
		{
			T* memory = (T*) Marshal.AllocHGlobal(Math.Max(1, items.Count) * sizeof(T));
			for (int i = 0; i < items.Count; i++)
			{
				memory[i] = items[i];
			}
			return memory;
		}

		public static GAME.MIFManager* GetMIFManagerFromBackend(ViewerBackend* backend)
		{
			return &backend->manager;
		}

		public static uint MIF_MIFManager_GetNumRodRigidBodies(GAME.MIFManager* manager)
		{
			return manager->numBodies;
		}

		public static GAME.RigidBodyDescription* MIF_MIFManager_GetRodRigidBodyDescription(GAME.MIFManager* manager, uint index)
		{
			return &manager->bodies[index].description;
		}

		/// <summary>
		/// With checkChildren, a body that is some body's parent is kept and false returned.
		/// Otherwise the body is removed: later bodies move down one index and its children take
		/// its parent.
		/// </summary>
		public static bool MIF_MIFManager_CanRemoveRigidBody(GAME.MIFManager* manager, uint index, bool checkChildren)
		{
			GAME.ModelBody* bodies = manager->bodies;
			int removed = (int) index;
			int removedParent = bodies[index].parent;
			uint i;
			for (i = 0; checkChildren && i < manager->numBodies; i++)
			{
				if (bodies[i].parent == removed)
				{
					return false;
				}
			}
			manager->numBodies--;
			for (i = index; i < manager->numBodies; i++)
			{
				bodies[i] = bodies[i + 1];
			}
			for (i = 0; i < manager->numBodies; i++)
			{
				if (bodies[i].parent == removed)
				{
					bodies[i].parent = removedParent;
				}
				if (bodies[i].parent > removed)
				{
					bodies[i].parent--;
				}
			}
			return true;
		}

		/// <summary>
		/// Puts the file's values back into the body and every body of its fuse group (0 is none).
		/// The highlight is left as it is.
		/// </summary>
		public static void MIF_MIFManager_ResetRigidBody(GAME.MIFManager* manager, uint index)
		{
			GAME.ModelBody* bodies = manager->bodies;
			int fuseGroup = bodies[index].fuseGroup;
			for (uint i = 0; i < manager->numBodies; i++)
			{
				if (i == index || (fuseGroup != 0 && bodies[i].fuseGroup == fuseGroup))
				{
					int showrod = bodies[i].description.showrod;
					bodies[i].description = bodies[i].fromFile;
					bodies[i].description.showrod = showrod;
				}
			}
		}

		public static void Viewer_SwitchRodEditingOff(ViewerBackend* backend)
		{
			backend->rodEditing = false;
			Console.WriteLine("rod editing off");
		}

		public static void aum(ViewerBackend* backend, int index, bool show)
		{
			backend->manager.bodies[index].shown = show;
			Console.WriteLine("rigid body {0} {1}", index, show ? "shown" : "hidden");
		}

		public static bool Viewer_IsRigidBodyShown(ViewerBackend* backend, int index)
		{
			return backend->manager.bodies[index].shown;
		}
	}
}
