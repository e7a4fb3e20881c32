// Throwaway declaration so the build reaches method bodies; the owner replaces it with the real class and deletes this file.
using System;
namespace pelroNix {
public class OrderedDictionaryConverter : System.ComponentModel.TypeConverter {}
}
