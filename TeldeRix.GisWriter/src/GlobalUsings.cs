global using Buffers = App.Resources;
