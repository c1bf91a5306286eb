// Stand-in for the Facebook SDK: the scripts only import its namespace.
namespace Facebook.Unity { }
