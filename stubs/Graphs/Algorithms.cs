// Stand-in for the C# Algorithms library that ships beside DataStructures.Graphs: its Algorithms
// namespace, which src only names in `using` lines.
namespace Algorithms
{
}
