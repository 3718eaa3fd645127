/*
 * Callback types that write an object to a JsonWriter; the public one is generic and the internal
 * one is untyped.
 */
using System;

namespace LitJson {
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	internal delegate void ExporterFunc (Object obj, JsonWriter writer);

}
