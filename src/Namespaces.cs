// Namespaces that files name in a `using` but from which nothing is needed and that nothing defines.
