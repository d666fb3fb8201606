namespace KDTreeDLL { }
