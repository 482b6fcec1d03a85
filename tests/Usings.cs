// 003's tests name the NameGenerator of 004's tests.
global using ION.Collections.UnitTests;
